/*
 * Input device contract that screens use: two analog sticks, a table of button states, an Update
 * that refreshes them each tick, a virtual controller mode, and the prompt strings screens show,
 * such as the skip prompt.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace StarbeamCore.ControlDevices
{
    public interface IControllerDevice
    {
        Vector2 LeftAnalogStick { get; }
        Vector2 RightAnalogStick { get; }

        /// <summary>
        /// Screens index this table by button, as the intro screens do for A and Start after
        /// calling Update.
        /// </summary>
        Dictionary<ControllerBase.ButtonEnum, ControllerBase.ButtonState> ButtonStates { get; }

        void Update(double timems);

        void SetMode(VirtualControllerType mode);

        bool IsVirtualController { get; }

        string InputPromptString { get; }
        string ExitPromptString { get; }
        bool IsConnected { get; }
    }
}
