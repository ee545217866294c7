/*
 * Draws a translucent minimap panel that plots active objects, living buildings and the player,
 * scaling world positions to panel pixels. The player is always kept at the horizontal centre, and
 * positions wrap around the panel width. Update, given the elapsed milliseconds, moves a pair of
 * scan lines out from the centre and back and toggles a flash flag about every 500 ms. Draw reads
 * that state to animate the scan lines and blink some markers, and it needs the camera, the player
 * ship and the current building and object lists every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI.Enemies;
using StarbeamCore.Player;
using StarbeamCore.Sprite;

namespace StarbeamCore.Level
{
    public class RadarDisplay
    {
        private SpriteBase _radarbackground;
        private SpriteBase _itemsprite;

        private double _mapwidth;
        private int _worldheight;
        private Rectangle _drawrect;

        /// <summary>
        /// Scan position as a fraction from 0 to 1 of half the panel width; _scanspeed is in
        /// fractions per second, and _scandirection flips at each end.
        /// </summary>
        private float _scanlinespos;
        private float _scanspeed = 1.0f;
        private int _scandirection = 1;

        /// <summary>
        /// Blink state for highlighted markers, flipped by Update.
        /// </summary>
        private bool _flash;
        private int _flashcountdown;


        public RadarDisplay(ContentManager content, double mapwidth, int worldheight, Rectangle drawrect)
        {
            _drawrect = drawrect;
            _mapwidth = mapwidth;
            _worldheight = worldheight;
            _radarbackground = new SpriteBase(content.Load<Texture2D>("Interface/TopPanel"));
            _itemsprite = new SpriteBase(content.Load<Texture2D>("Interface/radaritem"));
        }

        public Rectangle PositionRectangle
        {
            get { return _drawrect; }
        }

        public void Update(double timems)
        {
            // Scanliner update
            var scandistance = (_scanspeed / 1000f * (int)timems);
            // At speed 1.0, a 16 ms frame moves the lines by 0.016, so one sweep from the centre
            // to the edges takes about a second.
            _scanlinespos = _scanlinespos + (scandistance * _scandirection);

            // Any overshoot is clamped to the end and the direction reversed, so the lines bounce
            // between the centre and the edges.
            if (_scanlinespos > 1.0f)
            {
                _scanlinespos = 1.0f;
                _scandirection = -1;
            }

            if (_scanlinespos < 0.0f)
            {
                _scanlinespos = 0.0f;
                _scandirection = 1;
            }

            // Flash
            _flashcountdown = _flashcountdown - (int)timems;
            if (_flashcountdown < 1)
            {
                // Adding 500 instead of resetting keeps any overshoot, so the flips hold a steady
                // average beat of 500 ms.
                _flashcountdown = _flashcountdown + 500;
                _flash = !_flash;
            }
        }

        public void Draw(SpriteBatch sb, MapCameraHelper camera, PlayerShip player, System.Collections.Generic.List<Building> buildings, System.Collections.Generic.List<ICollidable> activeitems)
        {
            // Draw background
            _radarbackground.DrawWithTransparency(sb, _drawrect, 0.5f);

            // These scales turn world units into panel pixels; an 800-wide panel over a 16000-wide
            // map gives xmod = 0.05.
            float xmod = 1.0f / (float)_mapwidth * _drawrect.Width; // Map X pos modifier
            float ymod = 1.0f / _worldheight * _drawrect.Height;    // Map Y pos modifier

            // Draw area player is currently looking at
            int xpos = (int)((camera.CameraPosition - player.CenteredPosition.X) * xmod);
            // The camera's offset from the player is scaled, shifted to the centre and wrapped the
            // same way as item positions, giving the left edge of the green view box.
            xpos = xpos + (_drawrect.Width / 2);

            if (xpos > _drawrect.Width)
            {
                xpos = xpos - _drawrect.Width;
            }

            if (xpos < 0)
            {
                xpos = xpos + _drawrect.Width;
            }

            // The view box is the camera window's width at the same scale.
            var lookingposwidth = (int)(camera.WindowWidth * xmod);
            var destinationlookrect = new Rectangle(xpos + _drawrect.Left, _drawrect.Top, lookingposwidth,  _drawrect.Height);
            _itemsprite.DrawWithTransparency(sb, destinationlookrect, Color.Green, 0.3f);

            // Draw scanlines
            xpos = (int)((_drawrect.Width / 2) * _scanlinespos);
            // The two 2-pixel lines mirror each other about the centre, each _scanlinespos of half
            // the width away from it.
            _itemsprite.DrawWithTransparency(sb, new Rectangle((_drawrect.Width / 2) + xpos + _drawrect.Left, _drawrect.Top, 2, _drawrect.Height), Color.Green, 0.8f);
            _itemsprite.DrawWithTransparency(sb, new Rectangle((_drawrect.Width / 2) - xpos + _drawrect.Left, _drawrect.Top, 2, _drawrect.Height), Color.Green, 0.8f);

            var colour = new Color();

            // The type checks run in sequence, so the last match sets the colour. Cloaking saucers
            // are skipped entirely, while attacking bombers and massive boulders alternate between
            // yellow and red with _flash.
            foreach (var item in activeitems)
            {
                if (item is CloakingSaucer)
                {
                    continue;
                }

                if (item is BomberSaucer)
                {
                    if((item as BomberSaucer).IsAttacking)
                    {
                        if (_flash) { colour = Color.Yellow; } else { colour = Color.Red; }
                    }
                    else
                    {
                        colour = Color.Red;
                    }
                }

                if (item is FlyingSaucer)
                {
                    colour = Color.Yellow;
                }

                if (item is ScoutSaucer)
                {
                    colour = Color.Orange;
                }

                if (item is AlienMine)
                {
                    colour = Color.Aqua;
                }

                if (item is MassiveBoulder)
                {
                    if (_flash) { colour = Color.Yellow; } else { colour = Color.Red; }
                }

                if (item is FallingBoulder)
                {
                    colour = Color.Gray;
                }

                // Draw
                xpos = (int)((item.CenteredPosition.X - player.CenteredPosition.X) * xmod);
                // On an 800-wide panel with xmod 0.05, an item 2000 to the right of the player
                // lands at 100 + 400 = 500. One 10000 to the right gives 900, which wraps to 100.
                xpos = xpos + (_drawrect.Width / 2);

                if (xpos > _drawrect.Width)
                {
                    xpos = xpos - _drawrect.Width;
                }

                if (xpos < 0)
                {
                    xpos = xpos + _drawrect.Width;
                }

                // Y uses the same world-to-panel scale with no wrap, and the 10x10 marker is
                // shifted by 5 so it is centred on the point.
                int ypos = (int)(ymod * item.CenteredPosition.Y) - 5 + _drawrect.Top;

                if (ymod * item.CenteredPosition.Y > 0)   // Projectiles sometimes have values less than 0 for some reason
                {
                    _itemsprite.Draw(sb, new Rectangle(xpos - 5 + _drawrect.Left, ypos, 10, 10), colour);
                }
            }

            // Only living buildings are marked, in white, using the same centring and wrap as the
            // other items.
            foreach (var building in buildings)
            {
                if (building.IsAlive)
                {
                    xpos = (int)((building.CenteredPosition.X - player.CenteredPosition.X) * xmod);
                    xpos = xpos + (_drawrect.Width / 2);

                    if (xpos > _drawrect.Width)
                    {
                        xpos = xpos - _drawrect.Width;
                    }

                    if (xpos < 0)
                    {
                        xpos = xpos + _drawrect.Width;
                    }

                    _itemsprite.Draw(sb, new Rectangle(xpos - 5 + _drawrect.Left, (int)(ymod * building.CenteredPosition.Y) - 5 + _drawrect.Top, 10, 10), Color.White);
                }
            }

            // Draw player
            _itemsprite.Draw(sb, new Rectangle((_drawrect.Width / 2) - 5 + _drawrect.Left, (int)(ymod * player.CenteredPosition.Y) - 5 + _drawrect.Top, 10, 10), Color.White);
        }
    }
}
