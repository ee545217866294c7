using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Starbeam_Droid;
using Starbeam_Droid.Adverts;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace StarbeamTests
{
    /// <summary>
    /// Runs test code on the one thread that owns the game, since MonoGame's OpenGL calls must stay
    /// on it. The game is made once, as Program.Main makes it, and initialised by one frame.
    /// </summary>
    public static class GameHost
    {
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private static StarbeamGame _game;

        static GameHost()
        {
            new Thread(() => { foreach (var action in _work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public static void Run(Action<StarbeamGame> test)
        {
            ExceptionDispatchInfo error = null;
            using var done = new ManualResetEventSlim();
            _work.Add(() =>
            {
                try
                {
                    if (_game == null)
                    {
                        AudioManager.Initialise(new AudioManagerBase());
                        _game = new StarbeamGame(new AdvertManager());
                        _game.RunOneFrame();
                    }
                    test(_game);
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            error?.Throw();
        }

        /// <summary>
        /// One frame of the game's own Update, with the given elapsed time.
        /// </summary>
        public static void Step(this StarbeamGame game, double ms)
        {
            Call(game, "Update", new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(ms)));
        }

        public static IDisplayWindow Display(this StarbeamGame game) => Get<IDisplayWindow>(game, "_currentdisplay");

        public static void Use(this StarbeamGame game, IControllerDevice controller) => Set(game, "_currentcontroller", controller);

        /// <summary>
        /// Holds a button for one frame and lets it go the next, stepping either the game or a
        /// screen that is not shown.
        /// </summary>
        public static void Press(this ScriptedController pad, ControllerBase.ButtonEnum button, Action<double> step)
        {
            pad.Hold(button);
            step(16);
            pad.Release(button);
            step(16);
        }

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static FieldInfo Field(Type type, string name)
        {
            while (type.GetField(name, Members) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(name, Members);
        }

        public static T Get<T>(object owner, string field) => (T)Field(owner.GetType(), field).GetValue(owner);

        public static void Set(object owner, string field, object value) => Field(owner.GetType(), field).SetValue(owner, value);

        public static string State(object level) => Get<object>(level, "_levelplaystate").ToString();

        public static object Call(object owner, string method, params object[] args)
        {
            var type = owner.GetType();
            MethodInfo info;
            while ((info = type.GetMethods(Members).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length)) == null)
            {
                type = type.BaseType;
            }
            return info.Invoke(owner, args);
        }

        /// <summary>
        /// Raises a field-like event of the owner's class as the class itself would.
        /// </summary>
        public static void Raise(object owner, string eventname, params object[] args) => Get<Delegate>(owner, eventname)?.DynamicInvoke(args);

        /// <summary>
        /// What the stand-ins write to standard output while the action runs.
        /// </summary>
        public static string Output(Action action)
        {
            var before = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(before);
            }
            return writer.ToString();
        }
    }

    /// <summary>
    /// Each test gets its own empty local data folder, where SecureStorage keeps its file.
    /// </summary>
    public abstract class StorageTest
    {
        protected StorageTest()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("starbeam").FullName);
        }
    }

    /// <summary>
    /// A controller driven by the test, frame by frame, through ControllerBase's own edge states.
    /// </summary>
    public class ScriptedController : ControllerBase
    {
        private readonly System.Collections.Generic.HashSet<ButtonEnum> _held = new System.Collections.Generic.HashSet<ButtonEnum>();

        public Vector2 Stick { get; set; }

        public bool Connected { get; set; } = true;

        public override bool IsConnected => Connected;

        public override string InputPromptString => KeyboardController.PromptString;

        public override string ExitPromptString => KeyboardController.MenuPromptString;

        public void Hold(ButtonEnum button) => _held.Add(button);

        public void Release(ButtonEnum button) => _held.Remove(button);

        public override void Update(double timems)
        {
            foreach (ButtonEnum button in Enum.GetValues(typeof(ButtonEnum)))
            {
                SetChangingButtonState(button, _held.Contains(button));
            }
            LeftAnalogStick = Stick;
        }
    }
}
