using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using StarbeamCore.Animations;
using StarbeamCore.Level;
using StarbeamCore.Objects;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Sprite;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Enums;

namespace StarbeamCore.Player
{
    /// <summary>
    /// Player ship steered by an IControllerDevice, wrapping horizontally around the map and
    /// clamped vertically between the top and the ground.
    /// </summary>
    public class PlayerShip : CollidableObject
    {
        private ProjectileManager _projectilemanager;

        private AnimatedSpriteMapRToL _shiptexture;
        private AnimatedSpriteMapRToL _shieldtexture;
        private AnimatedSpriteMap _shipengine;
        private Vector2 _engineoffset;
        private Vector2 _enginesize;
        private RepeatTimedFrameAnimation _engineanimation;

        private float _shipmaxspeed;

        private IControllerDevice _controller;

        private float _firerate; //How fast the player can fire in ms
        private float _firecooldown;


        private SoundEffectInstance _enginesound;
        private SoundEffect _firesound;
        private SoundEffect _shiphitsound;

        private int _lifemax;
        private int _liferemaining;
        private int _shieldrechargeratetimer;

        private RepeatTimedFrameAnimation _shieldanimation;

        private float EngineAngle { get; set; } //rotation dependant upon controller input

        public int RemainingLife { get { return _liferemaining; } }
        /// <summary>
        /// Life 100 maps to a fully opaque shield and life 0 to an invisible shield.
        /// </summary>
        private float GetShieldTransparency { get { return _liferemaining * 0.01f; } }

        public FacingEnum FacingDirection { get; internal set; } = FacingEnum.RIGHT;
        

        public PlayerShip(ContentManager content, ProjectileManager projectiles, IControllerDevice usecontroller, int lifemax = 100) :base(new Vector2(0, 50), new Vector2(96, 48))
        {
            //Setup locals internals
            _projectilemanager = projectiles; //So ship can create new projectile objects wen the fire button is pressed
            _lifemax = lifemax;  //health the ship has
            _liferemaining = lifemax;  //life saved to the local remaining, this will be consumed by upgades and damage as they occur
            _position = new Vector2(0, 200); //start position in menu specific to the ships graphical offset

            //Wire up controller device interface
            _controller = usecontroller; //Which input device will control the ship

            _shipmaxspeed = 400;
            //ship and engine dimensions taken from source file
            _engineoffset = new Vector2(16, 18); 
            _enginesize = new Vector2(44, 22);

            _shiptexture = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/Ship"), new Vector2(64, 32), 2, 0);
            _shipengine = new AnimatedSpriteMap(content.Load<Texture2D>("Units/Engine"), new Vector2(32, 16), 2, 2, new Vector2(24,7));
            // The shield is drawn at 1.5 times the ship's larger side and centred on the ship.
            _shieldtexture = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Interface/ShieldAnimation"), new Vector2(151, 151), 0, 20); //Shield texture is 50px larger and draw is centered around ship 
            _engineanimation = new RepeatTimedFrameAnimation(_shipengine.AnimationFrameCount, 100, 0); //whether to animate or not will be determined by fwd/reverse axis

            _firerate = 500; //How fast the player can fire in ms
            _firecooldown = 0;

            _firesound = content.Load<SoundEffect>("Sounds/PlayerLaser");
            
            _enginesound = content.Load<SoundEffect>("Sounds/PlayerShipMove").CreateInstance();
            _enginesound.IsLooped = true;

            _shiphitsound = content.Load<SoundEffect>("Sounds/PlayerHit");

            // The shield animation runs at 50 ms per frame across every frame of the shield
            // texture.
            _shieldanimation = new RepeatTimedFrameAnimation(_shieldtexture.AnimationFrameCount, 50, 0);
        }

        public override bool IsAlive
        {
            get
            {
                return _liferemaining > 0;
            }
        }

        public Rectangle GetShipDestinationRectangle(int posx)
        {
            return new Rectangle(posx, (int)_position.Y, (int)_size.X, (int)_size.Y);
        }

        public Rectangle GetEngineDestinationRectangle(int posx)
        {
            return new Rectangle((int) (posx + _engineoffset.X), (int)(_position.Y + _engineoffset.Y), 
                                    (int) _enginesize.X,(int) _enginesize.Y);
        }

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            if (IsAlive)
            {
                if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                    out int xpos))
                {
                    _shieldtexture.DrawWithTransparency(sb, 0, _shieldanimation.CurrentFrame,
                        GetShieldDestinationRectangle(xpos, 1.5f), GetShieldTransparency);
                }

                if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                    out xpos))
                {
                    //Need to pass animationindex as zero because the Rtol sprite maps only have one animation index
                    //but ship and engine need to facing in difference directions
                    _shiptexture.Draw(sb, 0, 0, GetShipDestinationRectangle(xpos), FacingDirection != FacingEnum.RIGHT);
                    _shipengine.DrawRotated(sb, 0, _engineanimation.CurrentFrame, GetEngineDestinationRectangle(xpos),
                        EngineAngle, FacingDirection != FacingEnum.RIGHT);
                }
            }
        }

        public void Update(double timems, double mapwidth, int groundy)
        {
            // The shield animation keeps running while the ship is dead, but the ship is not drawn
            // then.
            _shieldanimation.Update(timems);

            if (IsAlive)
            {
                _engineanimation.Update(timems);

                UpdateControllerInput(timems, mapwidth, groundy);
                UpdateShields(timems);
            }
            else
            {
                if (_enginesound.State == SoundState.Playing)
                {
                    _enginesound.Stop();
                }
            }
        }

        private void UpdateEngineSound(bool moving)
        {
            if (moving && IsAlive)
            {
                if (_enginesound.State != SoundState.Playing)
                {
                    try
                    {
                        _enginesound.Play();  //check if it's already palying
                    }
                    catch(Exception)
                    {
                    }
                }
            }
            else
            {
                if (_enginesound.State == SoundState.Playing)
                {
                    try
                    {
                        _enginesound.Stop();  //check if it's already stopped
                    }
                    catch(Exception)
                    { 
                    }
                }
            }

        }

        /// <summary>
        /// Worked example: a speed of 400 per second over a 16 ms frame moves the ship 6.4 units at
        /// full stick deflection.
        /// </summary>
        private void UpdateControllerInput(double timems, double mapwidth, int groundy)
        {
            //=== UPDATE MOVEMENT ===
            //Ship needs to move independent of framerate, so decide how much to move the ship subject to duration of the frame 
            float movement = (float)((_shipmaxspeed / 1000) * timems);

            //we need to ignore small analog stick movements because they will reset to zero if unpressed, so apply a deadzone
            //if magnitude of stick movemenet is greater than 0.2 in either axes el element accept it

            //LeftAnalogStick input, accounts for eg X axes positive movement should move teh ship right, so we add the analog x axes
            if(_controller.LeftAnalogStick.X > 0.2 || _controller.LeftAnalogStick.X < -0.2)
            {
                _position.X += _controller.LeftAnalogStick.X * movement;
            }

            //LeftAnalogStick Y axes moves up and down, X axes moves side to side
            if(_controller.LeftAnalogStick.Y > 0.2 || _controller.LeftAnalogStick.Y < -0.2)
            {
                _position.Y += _controller.LeftAnalogStick.Y * movement;
            }


            //===UPDATE ORIENTATION based on engaled angle ===
            int newangle = 270;

            var ismoving = false;

            if(_controller.LeftAnalogStick.X> 0.2) //stick is facing right so ship is facing right
            {
                FacingDirection = FacingEnum.RIGHT;
                newangle = 0;

                ismoving = true;
            }
            else if(_controller.LeftAnalogStick.X < -0.2)
            {
                FacingDirection = FacingEnum.LEFT;
                 newangle = 180;

                ismoving = true;
            }


            if (ismoving)
            {
                //rotate engine deppending on the up/ down rotation of the stick 
                if (FacingDirection == FacingEnum.RIGHT)
                {
                    // A full vertical stick tilts the engine by up to 45 degrees, mirrored between
                    // the two facings.
                    newangle -= (int)(45 * _controller.LeftAnalogStick.Y);
                }
                else
                {
                    newangle += (int)(45 * _controller.LeftAnalogStick.Y);
                }
            }
            EngineAngle = newangle;


            //===Update Sound System ===
            UpdateEngineSound(ismoving);


            //=== CHECK PLAYER IS OUI OF BOUNDS ONT THE MAP ===
            //Reset starship position if it's outside the bounds of the playfield
            if ((_position.X) > mapwidth)
            {
                //player word wraps to the other side
                _position.X -= (int)mapwidth;
            }

            if ((_position.X) < 0)
            {
                //player wraps around map
                _position.X += (int)mapwidth;
            }

            if ((_position.Y) < 0)
            {
                _position.Y = 0;
            }
            // The ship's bottom edge is clamped to the ground line.
            if ((_position.Y + _size.Y) > groundy)
            {
                _position.Y = groundy - _size.Y;
            }

            //== UPDATE FIRE COOLDOWN ===
            if (_firecooldown > 0)
            {
                _firecooldown -= (int)timems;
            }
            
             
            // Firing is allowed once the cooldown falls below 1, and the cooldown resets to 500 ms
            // after a shot.
            if(_firecooldown <1 )
            {
                //=== CREATE NEW PROJECTILE ===
                if (_controller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_A] == ControllerBase.ButtonState.PRESSED || 
                    _controller.ButtonStates[ControllerBase.ButtonEnum.TRIGGER_R2] == ControllerBase.ButtonState.PRESSED)
                {
                    //create fire in direction ship is pointing
                    if (FacingDirection == FacingEnum.RIGHT)
                    {
                        // The shot spawns at the front edge of the ship at mid height, with range
                        // 2000, speed 2000 and damage 100.
                        _projectilemanager.CreateProjectile(
                        new Vector2(_position.X + _size.X, _position.Y + (_size.Y / 2)),
                        new Vector2(1, 0), 2000, 2000, 100, ProjectileType.PLAYER);
                    }
                    else
                    {
                        _projectilemanager.CreateProjectile(
                            new Vector2(_position.X, _position.Y + (_size.Y / 2)),
                            new Vector2(-1, 0), 2000, 2000, 100, ProjectileType.PLAYER);
                    }

                    try
                    {
                        _firesound.Play();
                    }
                    catch(Exception)
                    {
                        //could fail due to too many sounds playing at once after fast button hammering
                        //catch it and do nothing
                    }

                _firecooldown = _firerate; // start cooldown when projectile created  
                }

            }
        }

        //================ SHIELDS =============================
        private void UpdateShields(double timems)
        {
            // Life recharges by 1 every 100 ms up to a fixed 100, independent of _lifemax.
            if(IsAlive & _liferemaining < 100)
            {
                _shieldrechargeratetimer -= (int)timems;
                if(_shieldrechargeratetimer < 1)
                {
                    _liferemaining++;
                    _shieldrechargeratetimer += 100;  //Check for 0 defences (shields broken) and start recharge rate per 100ms
                }
            }
        }

        public override bool Hit(int damage)
        {
            _shiphitsound.Play();

            //deduct health by projectile strength, check for goes below zero then reset
            _liferemaining -= damage;
            //Restart shield recharge timer after being hit
            _shieldrechargeratetimer = 6000; 

            // Returns true when the damage takes life to zero or below, the hit that kills the ship.
            if (_liferemaining < 1)
            {
                _liferemaining = 0;
                
                return true;
            }
            return false;
        }

        public override void Dispose()
        {
            base.Dispose();

            //Stop engine Sound
            if (_enginesound.State == SoundState.Playing)
            {
                _enginesound.Stop();
            }
            _enginesound.Dispose();
        }

        public override void Push(Vector2 pushdirection)
        {
            _position += pushdirection;
        }


    }
}
