using StarbeamCore.AudioManager;
using Starbeam_Droid.Adverts;

namespace Starbeam_Droid
{
    /// <summary>
    /// Desktop start, standing in for the phone's launcher: sets up the platform audio manager,
    /// pairs it with the game going to the background and back, and runs the game.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AudioManager.Initialise(new AudioManagerBase());
            using var game = new StarbeamGame(new AdvertManager());
            game.Deactivated += (sender, args) => AudioManager.CurrentInstance.SendToBackground();
            game.Activated += (sender, args) => AudioManager.CurrentInstance.BringToForeground();
            game.Run();
        }
    }
}
