/*
 * Runs a timed level that completes when a countdown, starting at three minutes, runs out, while a
 * continuous AI manager spawns enemies and a volcano erupts at random intervals. LoadContent
 * builds the layers, five buildings, the AI manager, the boulder and ash sprites and the timers.
 * StartNextRound records how many buildings are alive and starts play. UpdateRunningGame counts
 * down the timer, re-enables spawning after a delay and cycles the eruption state. Update sets the
 * gun's animation speed from the time left and lengthens the countdown whenever a building is
 * lost. Each eruption pauses AI spawning, throws ash into the animated layer, then drops boulders
 * across the map and onto living buildings.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.Backgrounds;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Level.AI;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI.Enemies;
using StarbeamCore.Player;
using StarbeamCore.Sprite;

namespace StarbeamCore.Level.Levels
{
    /// <summary>
    /// Level four, the Boreas Level. Produces scrolling background, and continuous AI
    /// </summary>
    public class LevelFour : LevelBase, ILevel, IDisplayWindow
    {
        /// <summary>
        /// Milliseconds left before the level completes; it starts at 180000 and is lengthened each
        /// time a building is lost.
        /// </summary>
        private int _countdowntimer;
        /// <summary>
        /// Living-building count from the last check, used to spot a new loss; it stays 0 until
        /// StartNextRound sets it, so no scaling can happen before then.
        /// </summary>
        private int _lastbuildingcheck;

        private SpriteBase _countdowntimersprite;

        private Random _randomiser;

        private IAnimatedSpriteMap _ashsprite;
        private System.Collections.Generic.List<IAnimatedSpriteMap> _bouldersprites;

        // Eruption
        private int _eruptiontimer;
        /// <summary>
        /// Works with _eruptiontimer, the milliseconds until the next change, as a two-state cycle;
        /// the default IDLE (0) means the first expiry of the timer starts an eruption.
        /// </summary>
        private EruptionStateEnum _eruptionstate;
        private SoundEffect _volcanosound;

        /// <summary>
        /// Kept as a field, separate from its layer, so Update can change its animation speed as
        /// the countdown falls.
        /// </summary>
        private AnimatedBackgroundObject _gun;

        /// <summary>
        /// Kept so eruptions can add ash particles to the same layer as the volcano.
        /// </summary>
        private AnimatedScrollableBackgroundLayer _animatedbackgroundlayer;

        /// <summary>
        /// Milliseconds after an eruption before AI spawning is allowed again; it is only counted
        /// down while above 0.
        /// </summary>
        private int _spawndelay;

        public LevelFour(GraphicsDevice graphicsdevice, Rectangle camerawindow, IControllerDevice controller, ContentManager content, int randomiserseed, int startingscore) 
            : base(graphicsdevice, camerawindow, controller, randomiserseed, content, startingscore)
        {
        }

        private enum EruptionStateEnum : int
        {
            IDLE = 0,
            ERUPTING = 1,
        }

        /// <summary>
        /// Order matters where one object is handed to another: the projectile manager goes into
        /// the player ship and the AI manager, and the buildings are added before the AI manager
        /// receives the list.
        /// </summary>
        public override void LoadContent(ContentManager content, int randomiserseed)
        {
            base.LoadContent(content, randomiserseed);
            
            // Projectiles
            var projectilesprite = new SpriteBase(content.Load<Texture2D>("Level4/Projectile"));
            // Must exist before the player ship, which takes it as a constructor argument.
            _projectiles = new ProjectileManager(projectilesprite, (int)_mapwidth, _groundy);

            _playerships = new System.Collections.Generic.List<ICollidable>();

            // Player
            _playerships.Add(new PlayerShip(content, _projectiles, _playercontroller, 100));

            // Background
			_backgrounds.Add(new FixedBackground(content.Load<Texture2D>("Level4/SKY"), _camerawindow));

            // Animated layers
            _animatedbackgroundlayer = new AnimatedScrollableBackgroundLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.MIDDLE);
            // The volcano's 409x428 frames are drawn at double size, 818x856, with the top at
            // _groundy - 856, so its base sits on the ground line.
            _animatedbackgroundlayer.AddObjectToLayer(new AnimatedBackgroundObject(
                                                        new AnimatedSpriteMapRToL(content.Load<Texture2D>("Level4/Volcano"), new Vector2(409, 428), 0, 5),
                                                        new Vector2(100, _groundy - 856),
                                                        new Vector2(818, 856),
                                                        250,
                                                        10));
            // The gun is drawn 682 high with its top at _groundy - 682, so it also stands on the
            // ground line.
            _gun = new AnimatedBackgroundObject(
                                                        new AnimatedSpriteMapRToL(content.Load<Texture2D>("Level4/Gun"), new Vector2(340, 340), 0, 6),
                                                        new Vector2(1500, _groundy - 682),
                                                        new Vector2(682, 682),
                                                        500,
                                                        10);
            _animatedbackgroundlayer.AddObjectToLayer(_gun);
            _backgrounds.Add(_animatedbackgroundlayer);

            // Still layers
            var medbackgroundlayer = new ScrollableBackgroundLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.MIDDLE);
            // A 600-high strip whose top is at _groundy - 568 ends 32 pixels below the ground
            // line.
            medbackgroundlayer.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level4/Mountains"), _groundy - 600 + 32, 600);
            _backgrounds.Add(medbackgroundlayer);

            // Foreground
            var groundtile = content.Load<Texture2D>("Level4/GroundTile");
            var foreground = new ScrollableBackgroundTileLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.FOREGROUND, groundtile.Width);
            foreground.AddRepeatingSpriteToLayer(groundtile, _groundy, 64);
            // The decoration row fills the 64 pixels directly above the ground tiles.
            foreground.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level4/GroundTileDecoration"), _groundy - 64, 64);
            _backgrounds.Add(foreground);

            // Building(s)
            var buildingsprite = new AnimatedSpriteMap(content.Load<Texture2D>("Level4/Building"), new Vector2(400, 200), 5, 5);
            // Each building is placed half a segment into its fifth of the map; a 10000-wide map
            // gives segments of 2000 and x positions 1000, 3000, 5000, 7000 and 9000.
            var segmentwidth = (int)_mapwidth / 5;

            _buildings.Add(new Building(buildingsprite, new Vector2(segmentwidth / 2, _groundy - 300), new Vector2(600, 300), 100, 500));
            _buildings.Add(new Building(buildingsprite, new Vector2(segmentwidth + segmentwidth / 2, _groundy - 300), new Vector2(600, 300), 100, 500));
            _buildings.Add(new Building(buildingsprite, new Vector2(segmentwidth * 2 + segmentwidth / 2, _groundy - 300), new Vector2(600, 300), 100, 500));
            _buildings.Add(new Building(buildingsprite, new Vector2(segmentwidth * 3 + segmentwidth / 2, _groundy - 300), new Vector2(600, 300), 100, 500));
            _buildings.Add(new Building(buildingsprite, new Vector2(segmentwidth * 4 + segmentwidth / 2, _groundy - 300), new Vector2(600, 300), 100, 500));

            // Level AI
            _aimanager = new AIManager_Continuous(content, _mapwidth, _groundy, _activeobjects, _buildings, _projectiles, randomiserseed, _playercontroller.IsVirtualController);

            // Music
            _gamemusic = content.Load<Song>("Music/Level4");
            AudioManager.AudioManager.CurrentInstance.PlayMusic(_gamemusic);

            // Countdown timer display sprite
            _countdowntimersprite = new SpriteBase(content.Load<Texture2D>("Interface/coundowntimerbackground"));

            // Countdown timer
            _countdowntimer = 180000;    // 3 minutes

            // Randomiser
            _randomiser = new Random(randomiserseed);

            // Boulder sprites
            _bouldersprites = new System.Collections.Generic.List<IAnimatedSpriteMap>();
            _bouldersprites.Add(new SpriteMap(content.Load<Texture2D>("Level4/rock1"), new Vector2(64, 64), 1));
            _bouldersprites.Add(new SpriteMap(content.Load<Texture2D>("Level4/rock2"), new Vector2(64, 64), 1));
            _bouldersprites.Add(new SpriteMap(content.Load<Texture2D>("Level4/rock3"), new Vector2(64, 64), 1));
            _bouldersprites.Add(new SpriteMap(content.Load<Texture2D>("Level4/rock4"), new Vector2(64, 64), 1));
            _bouldersprites.Add(new SpriteMap(content.Load<Texture2D>("Level4/rock5"), new Vector2(64, 64), 1));

            // Ashsprite
            _ashsprite = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Level4/Ash"), new Vector2(32, 32), 2, 4);

            // Volcano sound
            _volcanosound = content.Load<SoundEffect>("Sounds/Volcano");

            // Eruption timer
            _eruptiontimer = _randomiser.Next(10000) + 10000;

            // Scores
            _scorestextcolour = Color.BlueViolet;
        }

        public override void Update(double timems)
        {
            base.Update(timems);

            // The gun's animation speed steps from 50 under one minute up to 400 at four minutes
            // or more. The upper bands can be reached because building losses can push the
            // countdown past its starting 180000: for example, 150000 ms scaled by 5/4 becomes
            // 187500 ms, which gives 300.
            if (_countdowntimer < 60000)
            {
                _gun.UpdateAnimationSpeed = 50;
            }
            else if (_countdowntimer < 120000)
            {
                _gun.UpdateAnimationSpeed = 100;
            }
            else if (_countdowntimer < 180000)
            {
                _gun.UpdateAnimationSpeed = 200;
            }
            else if (_countdowntimer < 240000)
            {
                _gun.UpdateAnimationSpeed = 300;
            }
            else
            {
                _gun.UpdateAnimationSpeed = 400;
            }

            // A building has been destroyed
            var buildingsactive = _buildings.Where(x => x.IsAlive).Count();
            // Requiring at least one living building skips the division below once every building
            // is gone. Losing one of five with 60000 ms left gives 60000 * 5 / 4 = 75000 ms, and
            // later losses are then compared against the new count.
            if (buildingsactive > 0 && buildingsactive < _lastbuildingcheck)
            {
                // Scale countdown timer by the ratio of previous to remaining buildings
                var timemod = (float)_lastbuildingcheck / buildingsactive;
                _countdowntimer = (int)(_countdowntimer * timemod);
                _lastbuildingcheck = buildingsactive;
            }
        }

        /// <summary>
        /// Runs once per frame with the elapsed milliseconds; the spawn delay, countdown and
        /// eruption cycle only advance while IsRunning.
        /// </summary>
        protected override void UpdateRunningGame(double timems)
        {
            base.UpdateRunningGame(timems);

            if (IsRunning)
            {
                // Spawn delay
                if (_spawndelay > 0)
                {
                    // Once this falls below 1 ms, the AI spawning that the eruption switched off
                    // is turned back on.
                    _spawndelay = _spawndelay - (int)timems;

                    if (_spawndelay < 1)
                    {
                        _aimanager.AllowSpawning = true;
                    }
                }

                // Counted in whole milliseconds, because the int cast drops the fractional part of
                // each frame's time.
                _countdowntimer = _countdowntimer - (int)timems;

                if (_countdowntimer < 1)
                {
                    // Completed level
                    InvokeLevelCompleted();
                }

                // The timer only counts down while positive, so the state switch below fires on
                // the first frame it reaches 0 or less.
                if (_eruptiontimer > 0)
                {
                    _eruptiontimer = _eruptiontimer - (int)timems;
                }

                if (_eruptiontimer < 1)
                {
                    // Cycle state
                    switch (_eruptionstate)
                    {
                        // An eruption lasts 5000 ms: the sound plays, AI spawning stops and the
                        // ash burst is thrown up at once.
                        case EruptionStateEnum.IDLE:
                            _eruptiontimer = 5000;
                            _eruptionstate = EruptionStateEnum.ERUPTING;
                            _volcanosound.Play();
                            _aimanager.AllowSpawning = false;
                            SpawnVolcanoParticles();
                            break;
                        // When the eruption ends, boulders fall, spawning stays off for another
                        // 10000 ms, and the next eruption is set 10000 to 19999 ms away. Counted
                        // from the start of the eruption, new AI spawns are held back for about 15
                        // seconds.
                        case EruptionStateEnum.ERUPTING:
                            _spawndelay = 10000;
                            SpawnBoulders();
                            _eruptiontimer = _randomiser.Next(10000) + 10000;
                            _eruptionstate = EruptionStateEnum.IDLE;
                            break;
                    }
                }
            }
        }

        private void SpawnVolcanoParticles()
        {
            // The x of 509 is the volcano's left edge (100) plus half its 818 width, so ash leaves
            // from its horizontal centre, 400 pixels above the ground.
            var spawnpos = new Vector2(509, _groundy - 400);

            for (int i = 0; i < 30; i++)
            {
                var spriteindex = _randomiser.Next(2);          // One of the two ash sprites
                var frameindex = _randomiser.Next(4);           // One of its four frames
                // The x direction ranges from -40 to 39 against a fixed y of -100, so every
                // particle rises with a slight spread to either side.
                var xdirection = _randomiser.Next(80) - 40;
                var speedboost = _randomiser.Next(400);
                var sizeboost = _randomiser.Next(25);

                // Speed ranges from 200 to 599 and the square size from 25 to 49; each particle
                // lasts 3000 ms.
                var particle = new ParticleBackgroundObject(_ashsprite, spriteindex, frameindex, spawnpos, new Vector2(xdirection, -100), 
                                                            200 + speedboost,                       // Move speed
                                                            new Vector2(25 + sizeboost, 25 + sizeboost), // Size
                                                            0,                                      // Animation time
                                                            3000,                                   // Lifespan
                                                            0);                                     // Draw order
                _animatedbackgroundlayer.AddParticleObject(particle);
            }
        }

        private void SpawnBoulders()
        {
            // 30 falling boulders
            for (int i = 0; i < 30; i++)
            {
                // Ordinary boulders start at any x across the map and 100 to 1099 pixels above the
                // top (negative y). They fall at 200 to 299 and spin at -10 to 9.
                var randomx = _randomiser.Next((int)_mapwidth);
                var randomfallspeed = _randomiser.Next(100) + 200;
                var randomspriteindex = _randomiser.Next(_bouldersprites.Count);
                var randomheight = _randomiser.Next(1000) + 100;
                var randomangularspeed = _randomiser.Next(20) - 10;
                _activeobjects.Add(new FallingBoulder(_bouldersprites[randomspriteindex], new Vector2(randomx, -randomheight), randomfallspeed, randomangularspeed, _explosionsound, _groundy));
            }

            // Side swipes
            var buildingsalive = _buildings.Where(x => x.IsAlive).ToList();

            for (int i = 0; i < 3; i++)
            {
                // Each of the three side swipes picks a living building as its target and starts
                // at a random x just above the top, at y -100.
                var randombuilding = _randomiser.Next(buildingsalive.Count());
                var randomx = _randomiser.Next((int)_mapwidth);
                var randomspriteindex = _randomiser.Next(_bouldersprites.Count);
                var randomheight = -100;
                var randomangularspeed = _randomiser.Next(20) - 10;

                // Fall speed is the distance to the target divided by a random 10 to 24 seconds,
                // so every side swipe lands within that time wherever it starts.
                var randomfallspeed = (int)((new Vector2(randomx, randomheight) - buildingsalive[randombuilding].CenteredPosition).Length() / (_randomiser.Next(15) + 10));

                // The chosen building is handed to the boulder together with the speed worked out
                // above.
                _activeobjects.Add(new MassiveBoulder(_bouldersprites[randomspriteindex], new Vector2(randomx, randomheight), randomfallspeed, randomangularspeed, _explosionsound, buildingsalive[randombuilding]));
            }
        }

        protected override void DrawGame(SpriteBatch sb)
        {
            base.DrawGame(sb);
            // Drawn after the base game, so the countdown panel lands over the play area.
            DrawCountdownTimer(sb);
        }

        private void DrawCountdownTimer(SpriteBatch sb)
        {
            // The 256x256 panel sits at the bottom left, 46 pixels in and 300 up from the window
            // bottom; with a virtual controller it moves to the top left.
            var destinationrect = new Rectangle(_camerawindow.Left + 46, _camerawindow.Bottom - 300, 256, 256);

            if (_playercontroller.IsVirtualController)
            {
                destinationrect = new Rectangle(_camerawindow.Left + 20, _camerawindow.Top + 20, 256, 256);
            }

            _countdowntimersprite.Draw(sb, destinationrect);

            // The text has its own Begin/End block; each line is centred on the panel's middle x,
            // at left + 128, by subtracting half its measured width.
            sb.Begin(blendState: BlendState.AlphaBlend);

            // "Charging"
            var measure = _informationfont.MeasureString(_translator.Translate("Charging"));
            sb.DrawString( _informationfont, _translator.Translate("Charging"), new Vector2(destinationrect.Left + 128 - measure.X / 2, destinationrect.Top + 64), Color.Yellow);

            var timeleft = TimeSpan.FromMilliseconds(_countdowntimer);
            // Minutes take one or more digits and seconds always take two, so 75000 ms reads 1:15.
            var timetext = timeleft.Minutes.ToString("#0") + ":" + timeleft.Seconds.ToString("00");
            measure = _titlefont.MeasureString(timetext);
            sb.DrawString(_titlefont, timetext, new Vector2(destinationrect.Left + 128 - measure.X / 2, destinationrect.Top + 148 - measure.Y / 2), Color.White);

            // "Remains"
            measure = _informationfont.MeasureString(_translator.Translate("Remains"));
            sb.DrawString( _informationfont, _translator.Translate("Remains"), new Vector2(destinationrect.Left + 128 - measure.X / 2, destinationrect.Top + 192 - measure.Y / 2), Color.Yellow);

            sb.End();
        }

        protected override void StartNextRound()
        {
            base.StartNextRound();
            // This count is the baseline for Update's building-loss check and is taken afresh at
            // the start of each round.
            _lastbuildingcheck = _buildings.Where(x => x.IsAlive).Count();

            if (_playercontroller.IsVirtualController)
            {
                _aimanager.Initialise(2, 1, 0, 0, 1); // 1 saucer as its harder for us
            }
            else
            {
                _aimanager.Initialise(2, 2, 0, 0, 2);
            }

            // Play begins only after the AI manager has been initialised for the round.
            _levelplaystate = LevelStateEnum.PLAYING;
        }

        protected override void DrawNextRoundWindow(SpriteBatch sb)
        {
            base.DrawNextRoundWindow(sb);

            var measure = _titlefont.MeasureString("Boreas");

            // All the text is laid out around the window centre.
            var boxtop = _camerawindow.Height / 2;
            // The title sits 125 pixels above the window centre and the three translated lines sit
            // at -40, 0 and +40 from it, each centred by its measured width.
            var boxleft = _camerawindow.Width / 2;

            sb.Begin(blendState: BlendState.AlphaBlend);
            sb.DrawString(_titlefont, "Boreas", new Vector2(boxleft - measure.X / 2, boxtop - 125), Color.Yellow);

            var str = _translator.Translate("DangerousVolcanic");
            var str1 = _translator.Translate("ActivityDetected");
            var str2 = _translator.Translate("ProtectThePowerplants");

            measure = _informationfont.MeasureString(str);
            sb.DrawString(_informationfont, str, new Vector2(boxleft - measure.X / 2, boxtop - 40), Color.White);

            measure = _informationfont.MeasureString(str1);
            sb.DrawString(_informationfont, str1, new Vector2(boxleft - measure.X / 2, boxtop), Color.White);

            measure = _informationfont.MeasureString(str2);
            sb.DrawString(_informationfont, str2, new Vector2(boxleft - measure.X / 2, boxtop + 40), Color.White);
            sb.End();
        }
    }
}
