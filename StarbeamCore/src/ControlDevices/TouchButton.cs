/*
 * Represents an on-screen button that reports pressed while any touch in the collection is pressed
 * or moving inside its touch zone. The touch zone and the drawn box are separate rectangles, so
 * the area that reacts can be larger than the picture. Touch positions are mapped through
 * TouchConvertor.Instance before the hit test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using StarbeamCore.ControlDevices.Helpers;
using StarbeamCore.Sprite;
using System;
using System.Linq;

namespace StarbeamCore.ControlDevices
{
    public class TouchButton
    {
        SpriteBase _buttonsprite;

        public TouchButton(ControllerBase.ButtonEnum button, SpriteBase sprite, Rectangle drawwindow,Rectangle touchzone)
        {
            ButtonType = button;
            _buttonsprite = sprite;
            TouchBox = touchzone;
            DrawBox = drawwindow;
        }

        public bool IsPressed { get; internal set; }
        public ControllerBase.ButtonEnum ButtonType { get; internal set; }
        public Rectangle TouchBox { get; internal set; }
        public Rectangle DrawBox { get; internal set; }
        public void Update(TouchCollection touches)
        {
            // Reset on every call, so the button releases as soon as no touch covers it; nothing
            // latches between frames.
            IsPressed = false;

            // look for touchpoint in region
            foreach (TouchLocation tl in touches)
            {
                if (tl.State == TouchLocationState.Pressed || tl.State == TouchLocationState.Moved)
                {
                    var touchpoint = TouchConvertor.Instance.ConvertTouchToGameWindowSpace(tl.Position);
                    if (TouchBox.Contains(touchpoint))
                    {
                        IsPressed=true;
                        break;
                    }
                }
            }
        }

        public void Draw(SpriteBatch sb)
        {
            // Drawn at half opacity so that the game stays visible underneath.
            _buttonsprite.DrawWithTransparency(sb, DrawBox,0.5f);
        }
    }
}
