/*
 * An enemy that homes in on one building, spinning as it moves and wrapping across the left and
 * right edges of the map. Each AI step moves it toward the target. If the step would reach the
 * target, the building takes 100 damage and the boulder's life drops to 0. Touching the player
 * deals 50 damage, plays the hit sound and also sets life to 0. A kill by Hit is reported once and
 * is worth a ScoreValue of 250.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework.Audio;


namespace StarbeamCore.Objects.AI.Enemies
{
	public class MassiveBoulder : AIBase, IObject, ICollidable, IScore  
	{
        #region Data Members

        private SoundEffect _boomsound;
        private int _movespeed;
        private Building _target;
        private int _spinrotation;
        private int _spinspeed;

        #endregion

        #region Properties

        public int ScoreValue { get; internal set; }

        #endregion


        public MassiveBoulder(IAnimatedSpriteMap sprite, Vector2 startposition, int movementspeed, int spinspeed, SoundEffect hitsound, Building target)
            : base(sprite, startposition, new Vector2(125,125), 100, 200)
		{
            _boomsound = hitsound;
            _movespeed = movementspeed;
            _target = target;
            _spinspeed = spinspeed;

            ScoreValue = 250;
        }


        /// <summary>
        /// Returns true only when this hit takes life to zero or below; life is then clamped at
        /// zero, so a later hit on the wreck reports no second kill.
        /// </summary>
        public override bool Hit(int damage)
        {
            if (_life < 1) return false;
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

            // Calculate new position and determine if the target is reached
            float moveamount = (float)(_movespeed / 1000.0f * timems);
            Vector2 movedir = _target.CenteredPosition - CenteredPosition;
            float distance = movedir.Length();
            movedir.Normalize();

            // Arrival is checked before moving. If this step covers at least the remaining
            // distance, the boulder hits the building instead of overshooting it, and returns
            // before wrapping, spinning or checking the player.
            if ((movedir * moveamount).Length() >= distance)
            {
                _target.Hit(100);
                _life = 0;
                return;
            }

            _position += movedir * moveamount;

            // Wrap around the map if off the edge.
            if (_position.X > mapwidth)
            {
                // Wraps X back into the map width so the boulder crosses the seam. For example,
                // with a map width of 4000, x = 4003 becomes 3.
                _position.X -= (float)mapwidth;
            }
            else if (_position.X < 0.0f)
            {
                _position.X += (float)mapwidth;
            }

            // Calculate rotation for spinning effect.
            _spinrotation += _spinspeed;
            if (_spinrotation < 0)
            {
                _spinrotation += 360;
            }

            if (_spinrotation > 360)
            {
                _spinrotation -= 360;
            }

            // Touching the player ends the boulder without any damage to the building.
            if (Collides(player))
            {
                player.Hit(50);
                _boomsound.Play();
                _life = 0;
            }
        }


        public override void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            int x;
            if (camerahelper.MapDrawPositionRectangle(
                    new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y), out x))
            {
                // Drawn only when the camera helper reports the rectangle as visible. It uses the
                // x the helper returns and is tinted orange-red and rotated by _spinrotation.
                _spritemap.DrawRotated(sb, 0, GetDestinationRectangle(x), _spinrotation, Color.OrangeRed, false);
            }
        }

    }
}
