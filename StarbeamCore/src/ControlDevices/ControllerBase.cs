/*
 * Holds shared controller input: a table with one ButtonState per ButtonEnum value, plus stick and
 * D-pad vectors. Derived devices refresh these from hardware in Update through
 * SetChangingButtonState.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace StarbeamCore.ControlDevices;

public class ControllerBase : IControllerDevice
{
    public virtual bool IsConnected
    {
        get => true;
        // The setter discards its value, so this base device always reports connected.
        internal set
        {
        }
    }

    public virtual bool IsVirtualController => false;
    public virtual string InputPromptString => string.Empty;
    public virtual string ExitPromptString => string.Empty;

    public virtual void SetMode(VirtualControllerType mode)
    {
    }

    public virtual Vector2 LeftAnalogStick { get; protected set; }

    public virtual Vector2 RightAnalogStick { get; protected set; }

    public Vector2 DPad { get; internal set; }

    public virtual Dictionary<ButtonEnum, ButtonState> ButtonStates { get; internal set; }

    public ControllerBase()
    {
        // Every enum value gets an entry here, so SetChangingButtonState can index any button
        // without a missing-key error.
        this.ButtonStates = new Dictionary<ButtonEnum, ButtonState>();
        foreach (ButtonEnum enumval in Enum.GetValues(typeof(ButtonEnum)))
        {
            this.ButtonStates.Add(enumval, ButtonState.NONE);
        }
    }

    public virtual void Update(double timems)
    {
    }

    /// <summary>
    /// A held button stays PRESSED, the first update after release gives RELEASED, and later
    /// updates give NONE. Example: down, down, up, up yields PRESSED, PRESSED, RELEASED, NONE.
    /// </summary>
    protected void SetChangingButtonState(ButtonEnum button, bool ispressed)
    {
        if (ispressed)
        {
            this.ButtonStates[button] = ButtonState.PRESSED;
        }
        else if (this.ButtonStates[button] == ButtonState.PRESSED)
        {
            this.ButtonStates[button] = ButtonState.RELEASED;
        }
        else
        {
            this.ButtonStates[button] = ButtonState.NONE;
        }
    }

    public enum ButtonEnum
    {
        BUTTON_A,
        BUTTON_Y,
        BUTTON_X,
        BUTTON_B,
        BUTTON_START,
        BUTTON_MENU,
        TRIGGER_R1,
        TRIGGER_R2,
        TRIGGER_L1,
        TRIGGER_L2
    }

    public enum ButtonState
    {
        NONE,
        PRESSED,
        RELEASED
    }
}
