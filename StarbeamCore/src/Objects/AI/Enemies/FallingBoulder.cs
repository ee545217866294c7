/*
 * Hazard that falls straight down while spinning until it reaches the ground or touches the
 * player. It derives from AIBase rather than SaucerBase, so RunAI handles its own motion. On
 * touching the player it deals 40 damage and plays its sound, and either ending sets its life to
 * 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;

namespace StarbeamCore.Objects.AI.Enemies
{
    public class FallingBoulder : AIBase, IObject, ICollidable
    {
        private int _fireratetime;
        private int _nextfiretime;
        private SoundEffect _boomsound;
        private int _movespeed;
        private int _groundheight;
        private int _spinrotation;
        private int _spinspeed;

        /// <summary>
        /// Size 75x75, animation speed 100, 100 life. The hit sound parameter is stored as the
        /// sound played on contact with the player.
        /// </summary>
        public FallingBoulder(IAnimatedSpriteMap sprite, Vector2 startposition, int movementspeed, int spinspeed, SoundEffect hitsound, int groundheight)
            : base(sprite, startposition, new Vector2(75, 75), 100, 100)
        {
            _fireratetime = 2000;
            _nextfiretime = _fireratetime;
            _boomsound = hitsound;
            _movespeed = movementspeed;

            _groundheight = groundheight;
            _spinspeed = spinspeed;
        }

        /// <summary>
        /// Unlike SaucerBase.Hit it plays no sound. It returns true when the hit leaves life at 0
        /// or below, clamping life to 0.
        /// </summary>
        public override bool Hit(int damage)
        {
            _life -= damage;
            if (_life < 1)
            {
                _life = 0;
                return true;
            }
            return false;
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            base.RunAI(timems, mapwidth, player);

            // Falls at _movespeed units per second of elapsed time.
            float moveamount = (float)((_movespeed / 1000f) * timems);
            Vector2 move = new Vector2(0, 1) * moveamount;

            _position += move;

            if (_position.X > mapwidth)
            {
                _position.X -= (float)mapwidth;
            }
            else if (_position.X < 0)
            {
                _position.X += (float)mapwidth;
            }

            // Rotation advances by _spinspeed degrees on each update, whatever the elapsed time.
            // The single wrap keeps it within 0..360 for spin speeds up to 360 in size.
            _spinrotation += _spinspeed;
            if (_spinrotation < 0)
            {
                _spinrotation += 360;
            }
            if (_spinrotation > 360)
            {
                _spinrotation -= 360;
            }

            // Reaching the ground destroys it without harming the player, but the collision check
            // below still runs in the same update.
            if (_groundheight < _position.Y + _size.Y)
            {

                _life = 0;
            }

            if (Collides(player))
            {
                player.Hit(40);
                _boomsound.Play();
                _life = 0;
            }
        }

        public override void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            int xstart;

            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y), out xstart))
            {
                // Always draws frame 0, rotated by the current spin.
                _spritemap.DrawRotated(sb, 0, GetDestinationRectangle(xstart), _spinrotation, false);
            }
        }
    }
}
