/*
 * Ground feature that cycles through idle, steaming and blasting phases on a countdown timer.
 * During the blast it damages the player and pushes them upward while they overlap it. Each phase
 * selects a sprite row through GetSpriteIndex. The random initial and idle delays stop several
 * jets from blasting in step.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Sprite;
using System;

namespace StarbeamCore.Objects.Features
{
    public class SteamJet : TexturedObjectBase
    {
        private enum SteamJetStateEnum
        {
            IDLE,
            STEAMING,
            BLASTING
        }

        public IAnimatedSpriteMap _steamsprite;
        private Random _randomiser;
        private SteamJetStateEnum _status;
        private SoundEffect _steamsound;
        private int _countdowntimer;
        private int _damagetimer;

        public SteamJet(IAnimatedSpriteMap sprite, Vector2 worldpos, Vector2 size, SoundEffect steameffect)
            : base(sprite, worldpos, size, 250, true)
        {
            _randomiser = new Random();
            _status = SteamJetStateEnum.IDLE;
            // The first warm-up begins after a random 0 to 9999 ms.
            _countdowntimer = _randomiser.Next(10000);
            _steamsound = steameffect;
        }

        /// <summary>
        /// Sprite row per phase: 0 for idle, 1 for steaming, 2 for blasting.
        /// </summary>
        protected override int GetSpriteIndex
        {
            get
            {
                switch(_status)
                {
                    case SteamJetStateEnum.IDLE:
                        return 0;
                    case SteamJetStateEnum.STEAMING:
                        return 1;
                    case SteamJetStateEnum.BLASTING:
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        public override void Update(double timems, double mapwidth, ICollidable player)
        {
            base.Update(timems);

            // The timer is decremented before the switch, so a phase can end in the same update
            // its time runs out. Once it reaches zero or below it is no longer decremented.
            if (_countdowntimer > 0)
            {
                _countdowntimer -= (int)timems;
            }

            switch(_status)
            {
                case SteamJetStateEnum.IDLE:
                    if (_countdowntimer < 1)
                    {
                        _status = SteamJetStateEnum.STEAMING;
                        // Steaming is a 3000 ms warning before a 1000 ms blast.
                        _countdowntimer = 3000;
                    }
                    break;
                case SteamJetStateEnum.STEAMING:
                    if (_countdowntimer < 1)
                    {
                        _status = SteamJetStateEnum.BLASTING;
                        // Zero so that the first contact in a blast deals damage at once.
                        _damagetimer = 0;
                        _countdowntimer = 1000;
                        _steamsound.Play();
                    }
                    break;
                case SteamJetStateEnum.BLASTING:
                    if (_countdowntimer < 1)
                    {
                        _status = SteamJetStateEnum.IDLE;
                        // Idle lasts 3000 to 9999 ms before the next cycle.
                        _countdowntimer = _randomiser.Next(7000) + 3000;
                    }
                    else
                    {
                        if (_damagetimer > 0)
                        {
                            _damagetimer -= (int)timems;
                        }

                        if (Collides(player))
                        {
                            if (_damagetimer < 1)
                            {
                                player.Hit(40);
                                // At most 40 damage every 500 ms while the player stays in the
                                // jet.
                                _damagetimer = 500;
                            }
                            // Pushes up by 0.8 units per ms of elapsed time, e.g. 12.8 over a 16
                            // ms update, on every update while the player overlaps the jet.
                            float pushspeed = (float)(0.8f * timems);
                            player.Push(new Vector2(0, -pushspeed));
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

}
