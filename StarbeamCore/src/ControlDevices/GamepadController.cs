/*
 * Polls one gamepad on each Update and copies its state into the shared ControllerBase fields.
 * Every ButtonEnum value is mapped to a button or trigger. The left thumbstick becomes
 * LeftAnalogStick with Y flipped, and the D-pad buttons become a DPad vector of -1, 0 or 1 per
 * axis. Connection status is refreshed on each poll as well.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StarbeamCore.ControlDevices;

public class GamepadController : ControllerBase, IControllerDevice
{
    /// <summary>
    /// Index handed to GamePad.GetState; only the constructor sets it.
    /// </summary>
    public int _padnumber;

    /// <summary>
    /// Unlike the base, this stores the value, which Update writes from the polled state.
    /// </summary>
    public override bool IsConnected { get; internal set; }

    public GamepadController(int padnumber)
    {
        this._padnumber = padnumber;
    }

    public override string InputPromptString => GamepadController.PromptString;

    public override string ExitPromptString => GamepadController.MenuPromptString;

    public override void Update(double timems)
    {
        base.Update(timems);
        var state = GamePad.GetState(this._padnumber);
        this.IsConnected = state.IsConnected;
        var leftanalog = default(Vector2);
        //Check Button State
        this.SetChangingButtonState(ButtonEnum.BUTTON_START, state.IsButtonDown(Buttons.Start));
        this.SetChangingButtonState(ButtonEnum.BUTTON_MENU, state.IsButtonDown(Buttons.Back));
        this.SetChangingButtonState(ButtonEnum.BUTTON_A, state.IsButtonDown(Buttons.A));
        this.SetChangingButtonState(ButtonEnum.BUTTON_B, state.IsButtonDown(Buttons.B));
        this.SetChangingButtonState(ButtonEnum.BUTTON_Y, state.IsButtonDown(Buttons.Y));
        this.SetChangingButtonState(ButtonEnum.BUTTON_X, state.IsButtonDown(Buttons.X));
        this.SetChangingButtonState(ButtonEnum.TRIGGER_L1, state.IsButtonDown(Buttons.LeftShoulder));
        this.SetChangingButtonState(ButtonEnum.TRIGGER_L2, state.IsButtonDown(Buttons.LeftTrigger));
        this.SetChangingButtonState(ButtonEnum.TRIGGER_R1, state.IsButtonDown(Buttons.RightShoulder));
        this.SetChangingButtonState(ButtonEnum.TRIGGER_R2, state.IsButtonDown(Buttons.RightTrigger));
        leftanalog.X = state.ThumbSticks.Left.X;
        // MonoGame thumbstick Y is positive when pushed up, so negating it makes up negative,
        // matching the D-pad where up gives -1.
        leftanalog.Y = -state.ThumbSticks.Left.Y;
        var dpad = Vector2.Zero;
        // When both are held, left wins over right and up wins over down. Diagonals give (±1, ±1)
        // with no normalising.
        if (state.IsButtonDown(Buttons.DPadLeft))
        {
            dpad.X = -1f;
        }
        else if (state.IsButtonDown(Buttons.DPadRight))
        {
            dpad.X = 1f;
        }

        if (state.IsButtonDown(Buttons.DPadUp))
        {
            dpad.Y = -1f;
        }
        else if (state.IsButtonDown(Buttons.DPadDown))
        {
            dpad.Y = 1f;
        }

        this.DPad = dpad;
        this.LeftAnalogStick = leftanalog;
    }

    public static string PromptString = "PressA";

    public static string MenuPromptString = "PressMenu";
}
