/*
 * Bomber enemy that attacks ground buildings. It descends to a cruising height and flies toward a
 * chosen living building by the shorter way round the wrapping map. It then drops onto the
 * building and hits it with a laser at a fixed rate until the building is destroyed, rises again
 * and picks another target. RunAI replaces the SaucerBase movement with its own state machine over
 * _actionstatus and the nested _firephase, using this class's CalculateMoveVector and
 * GetMinimumRangeDirection overloads. Draw layers a fading shield and the laser beam around the
 * saucer, and UpdateSounds loops a laser sound whose volume falls with the player's horizontal
 * distance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Animations;
using StarbeamCore.Displays;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Sprite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StarbeamCore.Objects.AI.Enemies
{
    public class BomberSaucer : SaucerBase
    {
        /// <summary>
        /// Sub-phases of FIREING: descend onto the target, burn it, then climb back to cruising
        /// height.
        /// </summary>
        public enum FirePhaseEnum
        {
            DROPPING,FIRING,RISING
        }

        private FirePhaseEnum _firephase;
        /// <summary>
        /// Milliseconds between laser hits; _nextfiretime counts down to the next one.
        /// </summary>
        private int _fireratetime;
        private int _nextfiretime;
        /// <summary>
        /// Candidate targets. The list must hold at least one building, since the fallback target
        /// is its first entry.
        /// </summary>
        private List<Building> _buildings;
        private Building _chosentarget;
        private IAnimatedSpriteMap _lasersprite;
        private ITimedFrameAnimation _lasertimer;
        /// <summary>
        /// Looping instance made from the fire sound, so it can be started, stopped and re-volumed
        /// while the laser burns; Dispose releases it.
        /// </summary>
        private SoundEffectInstance _lasersound;
        private IAnimatedSpriteMap _shieldsprite;
        private RepeatTimedFrameAnimation _shieldanimation;

        /// <summary>
        /// True while dropping onto or burning a target, and false once the saucer is rising away.
        /// </summary>
        public bool IsAttacking
        {
            get
            {
                return (_actionstatus == SaucerStatus.FIREING && _firephase != FirePhaseEnum.RISING);
            }
        }

        /// <summary>
        /// The shield fades with damage from the starting life of 300. It is fully opaque above
        /// 200, half transparent from 101 to 200, and invisible at 100 or below.
        /// </summary>
        private float GetShieldTransparency
        {
            get
            {
                if (_life <= 100) return 0f;
                if (_life <= 200) return 0.5f;
                return 1f;
            }
        }

        /// <summary>
        /// Fixed stats: 1 damage per laser hit, 196x128 size, animation speed 500, 300 life, score
        /// 200. A target is chosen here so that RunAI starts with _chosentarget set.
        /// </summary>
        public BomberSaucer(IAnimatedSpriteMap sprite, IAnimatedSpriteMap lasersprite, IAnimatedSpriteMap shieldsprite, Vector2 startposition, int targety, int movementspeed, List<Building> targetbuildings, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound)
            : base(sprite, startposition, targety, movementspeed, FacingEnum.LEFT, 1, projectilemanager, firesound, hitsound, new Vector2(196, 128), 500, 300,200)
        {
            _lasersprite = lasersprite;
            _lasertimer = new RepeatTimedFrameAnimation(lasersprite.AnimationFrameCount, 250);
            _shieldsprite = shieldsprite;

            _lasersound = _firesound.CreateInstance();
            _lasersound.IsLooped = true;

            _fireratetime = 150;
            _nextfiretime = _fireratetime;
            _buildings = targetbuildings;

            ChooseNewTarget();
            _shieldanimation = new RepeatTimedFrameAnimation(_shieldsprite.AnimationFrameCount, 50);
        }

        /// <summary>
        /// Unit direction for the current state and phase; while MOVING it also records the facing.
        /// This overload is separate from the parameterless SaucerBase version, and this class's
        /// RunAI uses this one instead.
        /// </summary>
        protected Vector2 CalculateMoveVector(double mapwidth)
        {
            switch (_actionstatus)
            {
                case SaucerStatus.ENTERING:
                    return new Vector2(0, 1);
                case SaucerStatus.MOVING:
                    {
                        // Turn toward the target by the shorter way round the wrapping map.
                        if (GetMinimumRangeDirection(CenteredPosition.X, _chosentarget.CenteredPosition.X, mapwidth) == FacingEnum.RIGHT)
                        {
                            _movingdirection = FacingEnum.RIGHT;
                            return new Vector2(1, 0);
                        }
                        else
                        {
                            _movingdirection = FacingEnum.LEFT;
                            return new Vector2(-1, 0);
                        }
                    }
                case SaucerStatus.FIREING:
                    {
                        switch (_firephase)
                        {
                            case FirePhaseEnum.DROPPING:
                                return new Vector2(0, 1);
                            case FirePhaseEnum.RISING:
                                return new Vector2(0, -1);
                            case FirePhaseEnum.FIRING:
                                return new Vector2(0, 0);
                            default:
                                return Vector2.Zero;
                        }
                    }
                default:
                    return Vector2.Zero;
            }
        }

        /// <summary>
        /// Picks at random, with equal chances, among buildings that have life left; if none remain
        /// it falls back to the first building.
        /// </summary>
        private void ChooseNewTarget()
        {
            List<Building> choices = new List<Building>();
            foreach(Building building in _buildings)
            {
                if (building.LifeRemaining > 0)
                {
                    choices.Add(building);
                }
            }

            if (choices.Count > 0)
            {
                if (choices.Count == 1)
                {
                    _chosentarget = choices.First();
                }
                else
                {
                    Random r = new Random();
                    int rand = r.Next(choices.Count);
                    _chosentarget = choices[rand];
                }
            }
            else
            {
                // With every building destroyed the target is still non-null but has no life, so
                // RunAI calls this again on each update while not firing.
                _chosentarget = _buildings[0];
            }
        }
        /// <summary>
        /// Direction to move from x1 to reach x2 by the shorter route. With x1=900, x2=100,
        /// mapwidth=1000 the 200-unit path across the edge wins, so the result is RIGHT. The double
        /// parameter makes this an overload of the AIBase version, which gives the direction from
        /// x2 toward x1 instead.
        /// </summary>
        private FacingEnum GetMinimumRangeDirection(float x1, float x2, double mapwidth)
        {
            if (x1 > x2)
            {
                float diff1 = x1 - x2;
                float diff2 = (int)mapwidth - x1 + x2;

                if (diff2 < diff1)
                {
                    return FacingEnum.RIGHT;
                }
                else
                {
                    return FacingEnum.LEFT;
                }
            }
            else
            {
                float diff1 = x2 - x1;
                float diff2 = (int)mapwidth - x2 + x1;

                if (diff2 < diff1)
                {
                    return FacingEnum.LEFT;
                }
                else
                {
                    return FacingEnum.RIGHT;
                }
            }
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            _shieldanimation.Update(timems);
            // Target destroyed by any cause: mid-attack the saucer first climbs away, and
            // otherwise it retargets straight away.
            if (_chosentarget.LifeRemaining == 0)
            {
                if (_actionstatus == SaucerStatus.FIREING)
                {
                    _firephase = FirePhaseEnum.RISING;
                }
                else
                {
                    ChooseNewTarget();
                }
            }

            // Distance for this update at _movespeed units per second; e.g. speed 200 over 16 ms
            // moves 3.2.
            float moveamount = (float)((_movespeed / 1000f) * timems);
            Vector2 vecmove = CalculateMoveVector(mapwidth) * moveamount;

            switch (_actionstatus)
            {
                case SaucerStatus.ENTERING:
                    _position += vecmove;

                    // Clamped to the cruising height before switching to level travel.
                    if (_position.Y >= _targety)
                    {
                        _position.Y = _targety;
                        _actionstatus = SaucerStatus.MOVING;
                    }
                    break;
                case SaucerStatus.MOVING:
                    {
                        // Wrap-aware gap between the target's center and the saucer's center.
                        double distance = GetMinimumRange(_chosentarget.CenteredPosition.X, CenteredPosition.X, mapwidth);
                        // When this update's step would carry it past the target, the saucer snaps
                        // so its center sits over the target's center rather than overshooting,
                        // and the attack begins.
                        if (vecmove.Length() > distance)
                        {
                            // close enough
                            _position.X = _chosentarget.CenteredPosition.X - _size.X/2;
                            _actionstatus = SaucerStatus.FIREING;
                            _firephase = FirePhaseEnum.DROPPING;
                        }
                        else
                        {
                            _position += vecmove;
                        }
                    }
                    break;
                case SaucerStatus.FIREING:
                   
                    // The position moves first, and each phase then clamps it and checks whether
                    // to advance.
                    _position += vecmove;

                    switch (_firephase)
                    {
                        case FirePhaseEnum.DROPPING:
                            {
                                // Stops with its bottom edge resting on the target's top edge.
                                if (this.Position.Y + this.Size.Y > _chosentarget.Position.Y)
                                {
                                    _position.Y = _chosentarget.Position.Y - Size.Y;
                                    _firephase = FirePhaseEnum.FIRING;
                                }
                            }
                            break;
                        case FirePhaseEnum.RISING:
                            {
                                // Back at cruising height it resumes MOVING; when the target's
                                // life is 0, the next RunAI then chooses a new target.
                                if (this.Position.Y <= _targety)
                                {
                                    _position.Y = _targety;
                                    _actionstatus = SaucerStatus.MOVING;
                                }
                            }
                            break;
                        case FirePhaseEnum.FIRING:
                            {
                                if (_chosentarget.LifeRemaining < 1)
                                {
                                    _firephase = FirePhaseEnum.RISING;
                                }
                                else
                                {
                                    // Counts down by elapsed time, so at most one hit lands per
                                    // update.
                                    _nextfiretime -= (int)timems;
                                    if (_nextfiretime < 1)
                                    {
                                        _chosentarget.Hit(_damageperhit);
                                        // Adding rather than resetting keeps the cadence. With 10
                                        // ms left and a 16 ms update the timer reaches -6, a hit
                                        // lands, and it becomes 144 instead of 150.
                                        _nextfiretime += _fireratetime;
                                    }
                                }
                            }
                            break;
                    }
                    break;
            }

            // Wraps X back by one map width in either direction.
            if (_position.X > mapwidth)
            {
                _position.X -= (float)mapwidth;
            }
            else if (_position.X < 0)
            {
                _position.X += (float)mapwidth;
            }

            // Because RunAI does not call the base version, sounds are updated here.
            UpdateSounds(player, mapwidth);

            _lasertimer.Update(timems);
        }

        public override void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            int xstart;

            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y), out xstart))
            {
                // The shield is drawn first so the saucer appears over it, with a scale argument
                // of 1.25 and the damage-based transparency.
                _shieldsprite.DrawWithTransparency(sb, 0, _shieldanimation.CurrentFrame, GetShieldDestinationRectangle(xstart, 1.25f),GetShieldTransparency);
            }
            base.Draw(sb, camerahelper);

            // The beam shows only during the FIRING phase.
            if (_firephase == FirePhaseEnum.FIRING)
            {
                // The beam's height covers the target plus a quarter of the saucer's height, and
                // its width is a quarter of that height. E.g. target height 100 and saucer height
                // 128 give a 132 by 33 beam.
                int height = (int)(_chosentarget.Size.Y + (_size.Y / 4));
                int width = height / 4;

                if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)CenteredPosition.X - width / 2, (int)(_position.Y + _size.Y), width, height), out xstart))
                {
                    // The beam starts a quarter of the saucer's height above its bottom edge, so
                    // it overlaps the saucer; xstart from the camera helper places it
                    // horizontally.
                    Rectangle fromrectangle = new Rectangle(xstart, (int)(_position.Y + _size.Y - Size.Y / 4), width, height);
                    _lasersprite.Draw(sb, 0, _lasertimer.CurrentFrame, fromrectangle, false);
                }
            }
        }

        protected override void UpdateSounds(ICollidable player, double mapwidth)
        {
            base.UpdateSounds(player, mapwidth);

            // Volume is 1 within 1000 units of the player and falls linearly to 0 at 2000; e.g. at
            // 1500 it is 0.5. Beyond 2000, or outside the FIRING phase, the loop is stopped.
            double distance = GetMinimumRange(player.CenteredPosition.X, CenteredPosition.X, mapwidth);
            if (distance < 2000)
            {
                float volume = 1;
                if (distance > 1000)
                {
                    volume = (float)(0.001f * (1000 - (distance - 1000)));
                }

                if (_actionstatus == SaucerStatus.FIREING && _firephase == FirePhaseEnum.FIRING)
                {
                    if (_lasersound.State != SoundState.Playing)
                    {
                        _lasersound.Play();
                    }
                    // The volume is reassigned only when it has changed.
                    if (_lasersound.Volume != volume)
                    {
                        _lasersound.Volume = volume;
                    }
                }
                else
                {
                    if (_lasersound.State == SoundState.Playing)
                    {
                        _lasersound.Stop();
                    }
                }
            }
            else
            {
                if (_lasersound.State == SoundState.Playing)
                {
                    _lasersound.Stop();
                }
            }
        }

        /// <summary>
        /// Stops the looping instance if it is playing, then disposes it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_lasersound.State == SoundState.Playing)
            {
                _lasersound.Stop();
            }
            _lasersound.Dispose();
        }
    }
}
