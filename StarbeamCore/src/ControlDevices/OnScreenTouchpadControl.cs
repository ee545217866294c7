/*
 * Turns a touch that starts inside a screen zone into a virtual thumbstick. Update first waits for
 * a pressed or moving touch inside ControlRectangle and remembers its id and start point. On later
 * calls it measures how far that touch has moved from the start and maps the offset to a
 * ThumbStick value clamped to -1..1 on each axis. Positions pass through TouchConvertor.Instance,
 * which must be initialised before Update runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using StarbeamCore.ControlDevices.Helpers;
using StarbeamCore.Sprite;
using System;
using System.Linq;

namespace StarbeamCore.ControlDevices
{
    public class OnScreenTouchpadControl
    {
        Vector2 _centre;
        public OnScreenTouchpadControl(Rectangle controlzone, Rectangle drawbox, ContentManager content)
        {
            ControlRectangle = controlzone;
            _centre = new Vector2(ControlRectangle.Center.X, ControlRectangle.Center.Y);
            DrawBox = drawbox;
            _touchpadbackgroundsprite = new SpriteBase(content.Load<Texture2D>("GamePad/TouchPad"));
        }

        public Rectangle ControlRectangle { get; internal set; }
        public Rectangle DrawBox { get; internal set; }
        public Vector2 ThumbStick { get; internal set; }

        /// <summary>
        /// Zero means no touch is being tracked; only ids above zero count as active.
        /// </summary>
        int _activetouchid;
        SpriteBase _touchpadbackgroundsprite;
        Vector2 _touchstart;
        public void Draw(SpriteBatch sb)
        {
            _touchpadbackgroundsprite.DrawWithTransparency(sb, DrawBox, 0.5f);
          }

        public void Update(TouchCollection touches)
        {
            if (_activetouchid>0) // active touch
            {
                

                    // Attach delta to active touch
                var touch = touches.Where(t => t.Id == _activetouchid).FirstOrDefault();
                if (touch.State== TouchLocationState.Released ||touch.State==TouchLocationState.Invalid)
                {
                    _activetouchid = 0;
                    ThumbStick = new Vector2(0, 0);
                    return;
                }

                // work out joystick x and y
                float thres = 0.1f;
                float x = 0;
                float y = 0;
                // The integer halving happens before the division, so offsets are measured in
                // half-sizes; for example, a width of 960 gives a factor of 1/480.
                var scale = new Vector2(1f/(ControlRectangle.Width/2), 1f / (ControlRectangle.Height / 2));
                // Start minus current reverses the sign, and the negation below makes movement
                // right or down positive.
                var scaledpos = (_touchstart - TouchConvertor.Instance.ConvertTouchToGameWindowSpace(touch.Position))*scale;
                // Offsets within 0.1 of the start count as zero, giving a dead zone.
                if(scaledpos.X<-thres || scaledpos.X > thres)
                {
                    // X is amplified fivefold and Y threefold; for example, moving 96 right on a
                    // 960-wide zone gives a scaled offset of -0.2 and x = 1.0.
                    x = -scaledpos.X*5;
                }
                if (scaledpos.Y < -thres || scaledpos.Y > thres)
                {
                    y = -scaledpos.Y*3;
                }

                if (x < -1) x = -1;if (x > 1) x = 1;
                if (y < -1) y = -1;if (y > 1) y = 1;
                ThumbStick = new Vector2(x, y);
            }
            else
            {
                // look for touchpoint in region
                foreach (TouchLocation tl in touches)
                {

                    // Only the first qualifying touch inside the zone is taken.
                    if (tl.State == TouchLocationState.Pressed || tl.State==TouchLocationState.Moved)
                    {
                        var touchpoint = TouchConvertor.Instance.ConvertTouchToGameWindowSpace(tl.Position);
                        if (ControlRectangle.Contains(touchpoint))
                        {

                            _activetouchid = tl.Id;
                            _touchstart = touchpoint;
                            break;
                        }
                    }
                }
            }
        }
    }
}
