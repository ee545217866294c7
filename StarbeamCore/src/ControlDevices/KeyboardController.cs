/*
 * Maps the keyboard onto the shared controller model on each Update. Enter and Escape drive start
 * and menu; S or Space, D, W and A drive the face buttons. Arrow keys give a digital
 * LeftAnalogStick, and NumPad 4/6/8/2 give DPad. The trigger entries are never written here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace StarbeamCore.ControlDevices;

public class KeyboardController : ControllerBase
{
    public override string InputPromptString => PromptString;
    public override string ExitPromptString => MenuPromptString;

    public static string PromptString = "PressEnter";
    public static string MenuPromptString = "PressEscape";

    public KeyboardController()
    {
    }

    public override void Update(double timems)
    {
        base.Update(timems);
        var state = Keyboard.GetState();
        var leftanalog = default(Vector2);
        this.SetChangingButtonState(ButtonEnum.BUTTON_START, state.IsKeyDown(Keys.Enter));
        this.SetChangingButtonState(ButtonEnum.BUTTON_MENU, state.IsKeyDown(Keys.Escape));
        // Either key counts as pressed, so releasing one while the other stays down keeps BUTTON_A
        // PRESSED.
        this.SetChangingButtonState(ButtonEnum.BUTTON_A, state.IsKeyDown(Keys.S) || state.IsKeyDown(Keys.Space));
        this.SetChangingButtonState(ButtonEnum.BUTTON_B, state.IsKeyDown(Keys.D));
        this.SetChangingButtonState(ButtonEnum.BUTTON_Y, state.IsKeyDown(Keys.W));
        this.SetChangingButtonState(ButtonEnum.BUTTON_X, state.IsKeyDown(Keys.A));
        // Left beats right and up beats down, and values are exactly -1, 0 or 1. A diagonal
        // therefore gives (-1, -1) rather than a unit-length vector, and up is negative, the same
        // sign rule as GamepadController.
        if (state.IsKeyDown(Keys.Left))
        {
            leftanalog.X = -1f;
        }
        else if (state.IsKeyDown(Keys.Right))
        {
            leftanalog.X = 1f;
        }

        if (state.IsKeyDown(Keys.Up))
        {
            leftanalog.Y = -1f;
        }
        else if (state.IsKeyDown(Keys.Down))
        {
            leftanalog.Y = 1f;
        }

        var dpad = Vector2.Zero;
        if (state.IsKeyDown(Keys.NumPad4))
        {
            dpad.X = -1f;
        }
        else if (state.IsKeyDown(Keys.NumPad6))
        {
            dpad.X = 1f;
        }

        if (state.IsKeyDown(Keys.NumPad8))
        {
            dpad.Y = -1f;
        }
        else if (state.IsKeyDown(Keys.NumPad2))
        {
            dpad.Y = 1f;
        }

        this.DPad = dpad;
        this.LeftAnalogStick = leftanalog;
    }
}
