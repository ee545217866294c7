/*
 * Stationary saucer that stays invisible until the player comes within 1000 units horizontally. It
 * then fades in, fires five aimed shots, fades out, and moves unseen to a random spot. RunAI steps
 * through IDLE, ENTERING, FIREING and EXITING in _actionstatus and never runs the SaucerBase
 * movement, so its position changes only on that move. _cloakstate serves both as the fade
 * progress and as the drawing opacity.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Sprite;
using System;

namespace StarbeamCore.Objects.AI.Enemies
{
    public class CloakingSaucer : SaucerBase
    {
        /// <summary>
        /// Opacity from 0, where nothing is drawn, to 1, changed in steps of 0.25.
        /// </summary>
        private float _cloakstate;
        private int _cloaktimer;
        /// <summary>
        /// Milliseconds between fade steps, so a full fade takes four steps, about one second.
        /// </summary>
        private int _cloakspeed = 250;
        private Random _randomiser;
        private int _fireratetime;
        private int _nextfiretime;
        private int _remainingshots;

        /// <summary>
        /// Uses the stationary SaucerBase constructor: 100x100 size, animation speed 500, 100 life,
        /// score 250. It starts IDLE and fully cloaked.
        /// </summary>
        public CloakingSaucer(IAnimatedSpriteMap sprite, Vector2 startposition, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound, int fireratetime, int damagepershot)
            : base(sprite, startposition, projectilemanager, damagepershot, firesound, hitsound, new Vector2(100, 100), 500, 100, 250)
        {
            _randomiser = new Random();
            _fireratetime = fireratetime;
            _nextfiretime = _fireratetime;
            _actionstatus = SaucerStatus.IDLE;
            _cloakstate = 0;
        }

        public override void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            int xstart;

            // Fully cloaked saucers are not drawn at all; otherwise the sprite is drawn with
            // _cloakstate as its transparency.
            if (_cloakstate > 0f)
            {
                if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y), out xstart))
                {
                    _spritemap.DrawWithTransparency(sb, GetSpriteIndex, _animationtimer.CurrentFrame, GetDestinationRectangle(xstart), _cloakstate);
                }
            }
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            switch (_actionstatus)
            {
                case SaucerStatus.IDLE:
                    {
                        if (GetMinimumRange(player.CenteredPosition.X, CenteredPosition.X, mapwidth) < 1000)
                        {
                            _cloaktimer = _cloakspeed;
                            _cloakstate = 0;
                            // Resetting the timer and opacity here makes every appearance start
                            // with a full 250 ms wait before the first fade step.
                            _actionstatus = SaucerStatus.ENTERING;
                        }
                    }
                    break;
                case SaucerStatus.ENTERING:
                    {
                        _cloaktimer -= (int)timems;
                        if (_cloaktimer < 1)
                        {
                            _cloakstate += 0.25f;
                            if (_cloakstate >= 1)
                            {
                                _cloakstate = 1;
                                // Reaching full opacity starts a volley of five shots.
                                _actionstatus = SaucerStatus.FIREING;
                                _remainingshots = 5;
                            }
                            else
                            {
                                // Adding the step to the leftover time keeps a steady 250 ms
                                // cadence even when an update overshoots.
                                _cloaktimer += _cloakspeed;
                            }
                        }
                    }
                    break;
                case SaucerStatus.FIREING:
                    {
                        // The first shot of each volley waits a full fire interval, because the
                        // timer is reset to _fireratetime after every shot.
                        if (_nextfiretime > 0)
                        {
                            _nextfiretime -= (int)timems;
                        }
                        else
                        {
                            _nextfiretime = _fireratetime;

                            Vector2 startpos = CenteredPosition;
                            // Aimed by the shorter way round the wrapping map.
                            Vector2 move = GetFireDirectionVector(player.CenteredPosition, mapwidth);

                            _projectilemanager.CreateProjectile(startpos, move, 2000, 400, _damageperhit, Objects.Projectiles.ProjectileType.ENEMY);

                            _firesound.Play();
                            _remainingshots--;

                            if (_remainingshots < 1)
                            {
                                _actionstatus = SaucerStatus.EXITING;
                                // Fading out begins with a full fade interval.
                                _cloaktimer = _cloakspeed;
                            }
                        }
                    }
                    break;
                case SaucerStatus.EXITING:
                    {
                        _cloaktimer -= (int)timems;
                        if (_cloaktimer < 1)
                        {
                            _cloakstate -= 0.25f;
                            if (_cloakstate <= 0)
                            {
                                _cloakstate = 0;
                                // Reappears at a random X in 0..mapwidth-1 and Y in 100..599,
                                // invisible and idle again.
                                int x = _randomiser.Next((int)mapwidth);
                                int y = _randomiser.Next(500) + 100;
                                _position = new Vector2(x, y);

                                _actionstatus = SaucerStatus.IDLE;
                            }
                            else
                            {
                                _cloaktimer += _cloakspeed;
                            }
                        }
                    }
                    break;
            }
            UpdateSounds(player, mapwidth);
        }
    }
}
