/*
 * A screen that raises ScreenDismissedEvent when A or Start is pressed, but only after the
 * inherited input delay has run out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using StarbeamCore.Translation;

namespace StarbeamCore.Menus
{

    public class DismissableScreenBase : BaseMenuScreen, IDisplayWindow
    {
        #region Events

        public event MenuActionDelegate ScreenDismissedEvent;

        #endregion

        public DismissableScreenBase(Rectangle camerawindow, ContentManager content, IControllerDevice playercontroller)
            : base(camerawindow, content, playercontroller)
        {
        }


        public override void Update(double timems)
        {
            // The controller is updated every frame, even while the delay is still running, so its
            // button states stay current.
            _controldevice.Update(timems);

            if (_inputdelay > 0)
            {
                // Elapsed time is cut to whole milliseconds, so with 16.7 ms frames the starting
                // 1000 ms delay ends after about 63 frames.
                _inputdelay -= (int)timems;
            }

            if (_inputdelay < 1)
            {
                if ((_controldevice.ButtonStates[ControllerBase.ButtonEnum.BUTTON_A] == ControllerBase.ButtonState.PRESSED) || 
                    (_controldevice.ButtonStates[ControllerBase.ButtonEnum.BUTTON_START] == ControllerBase.ButtonState.PRESSED))
                {
                    ScreenDismissedEvent?.Invoke();

                    // Sets a new 5000 ms delay, so a held press cannot raise the event again for
                    // five seconds.
                    _inputdelay = 5000;
                }
            }
        }

    }
}
