/*
 * Common base for saucer enemies. On top of AIBase it adds a movement state, horizontal travel on
 * a wrapping map, an aiming helper and a score value. Moving saucers descend diagonally to
 * _targety and then fly sideways in _movingdirection. RunAI moves along the overridable
 * CalculateMoveVector scaled by elapsed time, handles the ENTERING-to-MOVING switch, wraps X and
 * finally runs the AIBase step. Subclasses either call it and extend it, or replace it with their
 * own states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Sprite;
using System;

namespace StarbeamCore.Objects.AI
{
	public class SaucerBase : AIBase, IScore
	{
        /// <summary>
        /// This class acts only on ENTERING and MOVING; in the other states the base movement is
        /// horizontal, as in MOVING.
        /// </summary>
        protected enum SaucerStatus
        {
            ENTERING,
            MOVING,
            FIREING,
            EXITING,
            IDLE
        }

        protected SaucerStatus _actionstatus;
        protected int _movespeed;
        protected FacingEnum _movingdirection;
        protected ProjectileManager _projectilemanager;
        protected SoundEffect _firesound;
        protected SoundEffect _hitsound;
        protected int _targety;
        protected int _damageperhit;
        /// <summary>
        /// Settable only inside this assembly.
        /// </summary>
        public int ScoreValue { get; internal set; }

        /// <summary>
        /// Constructor for moving saucers; _actionstatus keeps its default, ENTERING, the first
        /// enum member.
        /// </summary>
        public SaucerBase(IAnimatedSpriteMap sprite, Vector2 startposition, int targety, int movementspeed, FacingEnum movedirection, int damageperhit, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound, Vector2 size, int animspeed, int life, int scorevalue)
            : base(sprite, startposition, size, animspeed, life)
        {
            _movespeed = movementspeed;
            _damageperhit = damageperhit;
            _targety = targety;
            _movingdirection = movedirection;
            _projectilemanager = projectilemanager;
            _firesound = firesound;
            _hitsound = hitsound;
            ScoreValue = scorevalue;
        }

        /// <summary>
        /// Constructor for stationary saucers, with zero speed and no cruising height.
        /// </summary>
        public SaucerBase(IAnimatedSpriteMap sprite, Vector2 startposition, ProjectileManager projectilemanager, int damageperhit, SoundEffect firesound, SoundEffect hitsound, Vector2 size, int animspeed, int life, int scorevalue)
            : base(sprite, startposition, size, animspeed, life)
        {
            _movespeed = 0;
            _damageperhit = damageperhit;
            _targety = 0;
            _movingdirection = FacingEnum.LEFT;
            _projectilemanager = projectilemanager;
            _firesound = firesound;
            _hitsound = hitsound;
            ScoreValue = scorevalue;
        }

        /// <summary>
        /// While entering, half a unit sideways plus half a unit down normalizes to (±0.707,
        /// 0.707), a 45-degree descent. Every other state gives a horizontal unit vector. xpart is
        /// never zero, so Normalize always receives a non-zero vector.
        /// </summary>
        protected virtual Vector2 CalculateMoveVector()
        {
            float ypart = 0;
            float xpart = 0;

            switch (_actionstatus)
            {
                case SaucerStatus.ENTERING:
                    ypart = 0.5f;
                    break;
                case SaucerStatus.MOVING:
                    ypart = 0f;
                    break;
            }
            if (_movingdirection == FacingEnum.LEFT)
            {
                xpart = -0.5f;
            }
            else
            {
                xpart = 0.5f;
            }

            Vector2 movevector = new Vector2(xpart, ypart);
            movevector.Normalize();
            return movevector;
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            // Speed in units per second: speed 200 over 16 ms moves 3.2.
            float moveamount = (float)((_movespeed / 1000f) * timems);
            _position += CalculateMoveVector() * moveamount;

            switch (_actionstatus)
            {
                case SaucerStatus.ENTERING:
                    // Once past the cruising height the saucer is clamped to it and travels level
                    // from then on.
                    if (_position.Y > _targety)
                    {
                        _position.Y = _targety;
                        _actionstatus = SaucerStatus.MOVING;
                    }
                    break;
                case SaucerStatus.MOVING:
                    break;
            }

            // Wraps by one map width, which keeps X in range as long as a single step is smaller
            // than the map.
            if (_position.X > mapwidth)
            {
                _position.X -= (float)mapwidth;
            }
            else if (_position.X < 0)
            {
                _position.X += (float)mapwidth;
            }

            // The AIBase step runs last, so sound updates see this update's position.
            base.RunAI(timems, mapwidth, player);
        }

        /// <summary>
        /// Plays the hit sound on every hit; returns true only on the hit that brings life to 0 or
        /// below, and life is clamped at 0, so a later hit on the wreck reports no second kill.
        /// </summary>
        public override bool Hit(int damage)
        {
            _hitsound.Play();
            if (_life < 1) return false;
            _life -= damage;
            if (_life < 1)
            {
                _life = 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an aim vector whose X is the signed shortest horizontal gap and whose Y is the
        /// plain vertical gap, then normalizes it. Example: saucer center (950, 200), target (50,
        /// 400) and map width 1000 give a gap of 100 to the RIGHT, so (100, 200) normalized.
        /// </summary>
        protected Vector2 GetFireDirectionVector(Vector2 fireat, double mapwidth)
        {
            double minimumrange = GetMinimumRange(fireat.X, CenteredPosition.X, mapwidth);
            if (GetMinimumRangeDirection(fireat.X, CenteredPosition.X, (int)mapwidth) == FacingEnum.RIGHT)
            {
                fireat.X = (float)minimumrange;
            }
            else
            {
                fireat.X = (float)-minimumrange;
            }

            Vector2 firevector = fireat - new Vector2(0, CenteredPosition.Y);
            firevector.Normalize();
            return firevector;
        }
    }
}
