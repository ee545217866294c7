/*
 * Switches between the tap controller and the touch gamepad and forwards every input query, update
 * and draw to whichever one is active. SetMode picks the active device; switching to single touch
 * first drains pending gestures. Draw renders only when the active device is drawable, so tap mode
 * shows nothing on screen.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Objects;
using System.Collections.Generic;

namespace StarbeamCore.ControlDevices
{
    public class TouchScreenVirtualController : IControllerDevice,IDrawableController
    {

        VirtualControllerType _currentmode;
        TouchScreenGamePadController _gamepad;
        /// <summary>
        /// The constructor's SetMode call replaces this instance with _tappad; creating it still
        /// sets the touch panel's enabled gestures to Flick.
        /// </summary>
        IControllerDevice _activedevice = new TouchScreenTapController();
        TouchScreenTapController _tappad;
       
        public bool IsConnected => true;

        public bool IsVirtualController => true;

        public string InputPromptString => _activedevice.InputPromptString;

        /// <summary>
        /// The exit prompt is always the flick prompt, even in gamepad mode.
        /// </summary>
        public string ExitPromptString => TouchScreenTapController.MenuPromptString;
        public TouchScreenVirtualController(Microsoft.Xna.Framework.Rectangle touchscreenwindow,ContentManager content)
        {
            _gamepad = new TouchScreenGamePadController(touchscreenwindow,content);
            _tappad = new TouchScreenTapController();
            SetMode(VirtualControllerType.SINGLETOUCH);
           
          
        }

        public void SetMode(VirtualControllerType mode)
        {
            if (mode == VirtualControllerType.SINGLETOUCH)
            {
                _tappad.Reset();
                _activedevice = _tappad;
            }
            else if (mode == VirtualControllerType.GAMEPAD) _activedevice = _gamepad;
            // A mode other than the two handled leaves the active device unchanged but is still
            // recorded.
            _currentmode = mode;
        }
       

        public Microsoft.Xna.Framework.Vector2 LeftAnalogStick { get { return _activedevice.LeftAnalogStick; } }

        public Microsoft.Xna.Framework.Vector2 RightAnalogStick { get { return _activedevice.RightAnalogStick; } }

        public Dictionary<ControllerBase.ButtonEnum, ControllerBase.ButtonState> ButtonStates { get { return _activedevice.ButtonStates; } }

        public void Update(double timems)
        {
            // Only the active device polls the touch panel and updates its button states.
            _activedevice.Update(timems);
        }
        public void Draw(SpriteBatch sb)
        {
            if (_activedevice is IDrawableController)
            {
                ((IDrawableController)_activedevice).Draw(sb);
            }
        }
    }
}
