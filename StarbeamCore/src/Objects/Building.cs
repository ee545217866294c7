/*
 * A destructible building whose remaining life selects one of five damage images and which carries
 * a negative score value. Damage comes in through Hit, which Projectile collisions call, or
 * through TakeDamage. Both clamp life at zero, and IsAlive turns false once life reaches zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using StarbeamCore.Sprite;
using StarbeamCore.Displays;
using StarbeamCore.Objects.AI;

namespace StarbeamCore.Objects
{
    public class Building : TexturedObjectBase, IScore
    {
        private int _lifemax;
        private int _liferemaining;
        public int ScoreValue { get; internal set; }

        protected override int GetSpriteIndex
        {
            get
            {
                // The thresholds are absolute life points, not fractions of _lifemax. For example,
                // 75 life gives index 1, 30 gives index 3 and 0 gives index 4.
                if(_liferemaining > 90)
                {
                    return 0;
                }
                else if(_liferemaining > 60)
                {
                    return 1;
                }
                else if(_liferemaining > 30)
                {
                    return 2;
                }
                else if(_liferemaining > 0)
                {
                    return 3;
                }
                else
                {
                    return 4;
                }
            }
        }

        public int LifeRemaining { get { return _liferemaining; } }
        public bool HasExploded { get; set; }

        public override bool IsAlive
        {
            get
            {
                return _liferemaining > 0;
            }
        }

        /// <summary>
        /// Unlike Hit, this reports nothing about destruction, so no score is applied for damage
        /// taken this way.
        /// </summary>
        public void TakeDamage(int damage)
        {
            _liferemaining -= damage;
            if (_liferemaining < 0)
            {
                _liferemaining = 0;
            }
        }

        public Building(IAnimatedSpriteMap spritemap, Vector2 position, Vector2 size, int lifemax, int animspeed = 0)
            :base(spritemap, position, size, animspeed)
        {
            _lifemax = lifemax;
            _liferemaining = _lifemax;
            // When Hit returns true, Projectile passes this value to level.AddToScore, so
            // destroying a building subtracts 1000.
            ScoreValue = -1000;
        }

        /// <summary>
        /// Returns true only on the hit that takes life from above zero to zero, so the score is
        /// applied once and later hits return false. For example, 20 life and 50 damage gives -30,
        /// which is clamped to 0 and returns true.
        /// </summary>
        public override bool Hit(int damage)
        {
            if (_liferemaining > 0)
            {
                _liferemaining -= damage;
                if (_liferemaining <= 0)
                {
                    _liferemaining = 0;
                    return true;
                }
            }
            return false;
        }
    }
}
