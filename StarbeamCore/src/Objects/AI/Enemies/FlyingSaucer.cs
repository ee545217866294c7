/*
 * Shielded saucer that descends at an angle to its cruising height and then travels sideways,
 * wrapping round the map. While the player is within 2000 units horizontally, it fires a
 * three-shot spread at them every 2.5 seconds. Movement, wrapping and the sound hook come from
 * SaucerBase.RunAI. This class adds the firing, a looping shield animation, and a shield drawn
 * behind the saucer that disappears once half its life is gone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Animations;
using StarbeamCore.Displays;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Sprite;

namespace StarbeamCore.Objects.AI.Enemies
{
    public class FlyingSaucer : SaucerBase
    {
        private int _fireratetime;
        private int _nextfiretime;
        private IAnimatedSpriteMap _shieldsprite;
        private RepeatTimedFrameAnimation _shieldanimation;

        /// <summary>
        /// Size 80x80, animation speed 500, 200 life, score 200, with the direction of travel
        /// chosen by the caller.
        /// </summary>
        public FlyingSaucer(IAnimatedSpriteMap sprite, IAnimatedSpriteMap shieldsprite, Vector2 startposition, int targety, int movementspeed, FacingEnum movedirection, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound, int damageperhit)
            : base(sprite, startposition, targety, movementspeed, movedirection, damageperhit, projectilemanager, firesound, hitsound, new Vector2(80, 80), 500,200, 200)
        {
            _shieldsprite = shieldsprite;
            _fireratetime = 2500;
            _nextfiretime = _fireratetime;
            _shieldanimation = new RepeatTimedFrameAnimation(_shieldsprite.AnimationFrameCount, 50);
        }

        private float GetShieldTransparency
        {
            get
            {
                // The shield shows only while life is above 100; at 100 (half of its starting 200)
                // or below it is invisible.
                if (_life <= 100) return 0f;
                return 1f;
            }
        }

        public override void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            int xstart;

            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y), out xstart))
            {
                // Drawn before the saucer so it sits behind it, with a scale argument of 1.5.
                _shieldsprite.DrawWithTransparency(sb, 0, _shieldanimation.CurrentFrame, GetShieldDestinationRectangle(xstart, 1.5f), GetShieldTransparency);
            }

            base.Draw(sb, camerahelper);
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            base.RunAI(timems, mapwidth, player);
            _shieldanimation.Update(timems);

            // The timer stays at zero or below until the player is in range, so the first volley
            // after the player enters range fires at once.
            if (_nextfiretime > 0)
            {
                _nextfiretime -= (int)timems;
            }
            else
            {
                if (GetMinimumRange(CenteredPosition.X, player.CenteredPosition.X, mapwidth) < 2000)
                {
                    _nextfiretime = _fireratetime;
                    Vector2 startpos = CenteredPosition;
                    // The center shot is aimed across the map wrap. The two side shots are 10
                    // degrees either side of the direct angle from the saucer to the player,
                    // computed from the raw positions.
                    Vector2 move = GetFireDirectionVector(player.CenteredPosition, mapwidth);
                    _projectilemanager.CreateProjectile(startpos, move, 2000, 400, _damageperhit, ProjectileType.ENEMY);

                    int angle = CalculateAngle(player.CenteredPosition, startpos);

                    _projectilemanager.CreateProjectile(startpos, CalculateMoveVector(angle + 10), 2000, 400, _damageperhit, ProjectileType.ENEMY);
                    _projectilemanager.CreateProjectile(startpos, CalculateMoveVector(angle - 10), 2000, 400, _damageperhit, ProjectileType.ENEMY);
                    _firesound.Play();
                }
            }
        }
    }
}
