/*
 * Builds a touch gamepad from one A button and one left thumbstick, both laid out from the given
 * window. Each Update polls the touch panel once and hands the same touch collection to every
 * control. It then copies button presses into ControllerBase through SetChangingButtonState and
 * the stick value into LeftAnalogStick. Draw renders the controls at half opacity over the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using StarbeamCore.Sprite;
using System.Collections.Generic;

namespace StarbeamCore.ControlDevices
{
    public class TouchScreenGamePadController : ControllerBase, IDrawableController
    {
        List<TouchButton> _buttons = new List<TouchButton>();
        OnScreenTouchpadControl _leftthumb;

        public static string PromptString = "TapA";
        public override string InputPromptString { get { return PromptString; } }
        public TouchScreenGamePadController(Rectangle touchwindow, ContentManager content)
        {
            var buttonsprite = content.Load<Texture2D>("GamePad/Abutton");
            // A button
            int buttonheight = touchwindow.Height / 3;
            // The button picture sits in the bottom-right corner, but its touch zone covers the
            // whole right half of the window.
            _buttons.Add(new TouchButton(ControllerBase.ButtonEnum.BUTTON_A, new SpriteBase(buttonsprite), new Rectangle(touchwindow.Right - buttonheight, touchwindow.Bottom - buttonheight, buttonheight, buttonheight), new Rectangle(touchwindow.Width / 2, 0, touchwindow.Width / 2, touchwindow.Height)));

            // The stick reacts to touches in the bottom-left quarter, and its pad picture, two
            // buttons wide, sits in the bottom-left corner.
            _leftthumb = new OnScreenTouchpadControl(new Rectangle(0, touchwindow.Height / 2, touchwindow.Width / 2, touchwindow.Height / 2), new Rectangle(0, touchwindow.Bottom - buttonheight, buttonheight*2, buttonheight), content);



        }
        public override bool IsVirtualController
        {
            get
            {
                return true;
            }
        }

        public override void Update(double timems)
        {
            base.Update(timems);
            TouchCollection touches = TouchPanel.GetState();

            foreach(var button in _buttons)
            {
                button.Update(touches);
                SetChangingButtonState(button.ButtonType, button.IsPressed);
            }

            _leftthumb.Update(touches);
            LeftAnalogStick = _leftthumb.ThumbStick;
            
        }

        public void Draw(SpriteBatch sb)
        {
            foreach(var button in _buttons)
            {
                button.Draw(sb);
            }

            _leftthumb.Draw(sb);
        }
    }
}
