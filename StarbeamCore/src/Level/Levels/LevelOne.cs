/*
 * Builds and runs the first level, titled "Eris" on its round banner, on top of LevelBase. The
 * constructor may switch the level into an introduction state the first time a game is played with
 * the virtual controller, and DrawIntroductionScreen then lays out translated touch and shoot
 * instructions. LoadContent creates the projectile manager first, then hands it to the player ship
 * and the round-based AI manager. Along the way it adds backgrounds and five evenly spaced
 * buildings to lists inherited from the base class. StartNextRound sets up the AI for rounds 0 to
 * 2, and DrawNextRoundWindow draws the banner shown between rounds.
 */
using System;
using System.Collections.Generic;
using StarbeamCore;
using StarbeamCore.Level;
using StarbeamCore.Backgrounds;
using StarbeamCore.ControlDevices;
using StarbeamCore.Sprite;
using StarbeamCore.Objects;
using StarbeamCore.Player;
using StarbeamCore.Level.AI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Xamarin.Essentials;
using StarbeamCore.AudioManager;

namespace StarbeamCore.Level.Levels
{
    public class LevelOne : LevelBase, ILevel, IDisplayWindow
    {
        /// <summary>
        /// Passes every argument except the seed order straight to LevelBase; this class only adds
        /// the first-game introduction check.
        /// </summary>
        public LevelOne(GraphicsDevice graphicsdevice, Rectangle camerawindow, IControllerDevice controller, ContentManager content, int randomiserseed, int totalscore)
            : base(graphicsdevice, camerawindow, controller, randomiserseed, content, totalscore)
        {
            // Xamarin.Essentials returns null for a key that was never written, and .Result blocks
            // until the read completes. The introduction is chosen only when that value is null or
            // empty and the player uses the virtual controller, so physical controllers never see
            // it.
            if (string.IsNullOrEmpty(SecureStorage.GetAsync("FirstGamePlayed").Result) && _playercontroller.IsVirtualController)
            {
                // Only the emptiness of this value is checked later, so any stored timestamp
                // string marks the first game as played.
                SecureStorage.SetAsync("FirstGamePlayed", DateTime.Now.ToString());
                // Overrides whatever state the base constructor left in _levelplaystate and primes
                // the inherited state timer with 2000.
                _levelplaystate = LevelStateEnum.INTRODUCTION;
                _levelplaystatetimer = 2000;
            }
        }

        public override void LoadContent(ContentManager content, int randomiserseed)
        {
            // Runs first because the rest of this method reads inherited fields such as _mapwidth
            // and _groundy and adds to inherited lists it never creates.
            base.LoadContent(content, randomiserseed);

            _briefingscreen = new SpriteBase(content.Load<Texture2D>("Level1/instructionsoverlay"));
            
            // Must exist before the player ship and the AI manager, since both receive this same
            // instance; it is bounded by the map width and ground line.
            _projectiles = new ProjectileManager(new SpriteBase(content.Load<Texture2D>("Level1/Projectile")), (int)_mapwidth, _groundy);

            _playerships = new List<ICollidable>();
            _playerships.Add(new PlayerShip(content, _projectiles, _playercontroller, 100));
            
            // List order is the fixed sky, then the MIDDLE layer, then the FOREGROUND tile layer.
            _backgrounds.Add(new FixedBackground(content.Load<Texture2D>("Level1/Sky"), _camerawindow));
            
            ScrollableBackgroundLayer layer2 = new ScrollableBackgroundLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.MIDDLE);
            // In these calls the offset above _groundy matches the third argument, as with 1200
            // here and 60 for the ground decoration.
            layer2.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level1/Mountains"), _groundy - 1200, 1200);
            _backgrounds.Add(layer2);

            Texture2D groundtile = content.Load<Texture2D>("Level1/groundtile");
            // The tile texture is loaded into a local first because its width is also a
            // constructor argument of the tile layer.
            ScrollableBackgroundTileLayer layer1 = new ScrollableBackgroundTileLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.FOREGROUND, groundtile.Width);
            layer1.AddRepeatingSpriteToLayer(groundtile, _groundy, 64);
            layer1.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level1/GroundTileDecoration"), _groundy - 60, 60);
            _backgrounds.Add(layer1);

            AnimatedSpriteMap sheet = new AnimatedSpriteMap(content.Load<Texture2D>("Level1/Building"), new Vector2(256, 128), 5, 0);
            // Integer division splits the map into five equal blocks, and each building sits at
            // the middle of one; for a 6000-wide map, gameblock is 1200, giving x values 600,
            // 1800, 3000, 4200 and 5400.
            int gameblock = (int)_mapwidth / 5;
            // The y offset of 200 equals the height component of the 400 by 200 size vector; all
            // five buildings share one sprite sheet.
            _buildings.Add(new Building(sheet, new Vector2(gameblock / 2, _groundy - 200), new Vector2(400, 200), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock + gameblock / 2, _groundy - 200), new Vector2(400, 200), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 2 + gameblock / 2, _groundy - 200), new Vector2(400, 200), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 3 + gameblock / 2, _groundy - 200), new Vector2(400, 200), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 4 + gameblock / 2, _groundy - 200), new Vector2(400, 200), 100, 100));

            // The AI manager gets the same projectile manager and the inherited object and
            // building lists, plus whether the virtual controller is in use.
            _aimanager = new AIManager_Round(content, _mapwidth, _groundy, _activeobjects, _buildings, _projectiles, randomiserseed, _playercontroller.IsVirtualController);

            _gamemusic = content.Load<Song>("Music/Level1");
            // Starts the level track through the shared AudioManager instance as soon as content
            // is loaded.
            AudioManager.AudioManager.CurrentInstance.PlayMusic(_gamemusic);

            _scorestextcolour = Color.Yellow;

        }

        protected override void StartNextRound()
        {
            base.StartNextRound();
            // Rounds 0 to 2 get their own AI settings, with the first argument falling from 10 to
            // 5 and the second rising from 0 to 5; any other round makes no Initialise call, yet
            // the state still becomes PLAYING.
            switch (_levelround)
            {
                case 0:
                    _aimanager.Initialise(10, 0, 5, 0, 0);
                    break;
                case 1:
                    _aimanager.Initialise(8, 2, 5, 0, 0);
                    break;
                case 2:
                    _aimanager.Initialise(5, 5, 5, 0, 0);
                    break;
            }
            _levelplaystate = LevelStateEnum.PLAYING;
        }

        protected override void DrawNextRoundWindow(SpriteBatch sb)
        {
            base.DrawNextRoundWindow(sb);

            // The level name is centred horizontally by subtracting half its measured width from
            // the camera centre, 125 above the middle.
            Vector2 fontvector = _titlefont.MeasureString("Eris");
            int roundwindowy = _camerawindow.Height / 2;
            int roundwindowx = _camerawindow.Width / 2;
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null);
            sb.DrawString(_titlefont, "Eris", new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 125), Color.Yellow);
            string title, info1, info2;
            // _levelround is zero-based, so round 0 is shown as "Round 1".
            title = _translator.Translate("Round") + " " + (_levelround + 1).ToString();
            info1 = "";
            info2 = "";
            switch (_levelround)
            {
                case 0:
                    info1 = _translator.Translate("AttackIncoming");
                    info2 = _translator.Translate("PrepareToDefend");
                    break;
                case 1:
                case 2:
                    info1 = _translator.Translate("NextWaveIncoming");
                    break;
                // Round 3 has no AI setup in StartNextRound; here it replaces the round title with
                // the success message.
                case 3:
                    title = _translator.Translate("DefenseSuccessful");
                    info1 = _translator.Translate("WellDoneCommander");
                    break;
            }
            // Title, info1 and info2 are each centred the same way, on rows 40 above, at and 40
            // below the camera centre; unset info strings stay empty.
            fontvector = _informationfont.MeasureString(title);
            sb.DrawString(_informationfont, title, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 40), Color.White);
            fontvector = _informationfont.MeasureString(info1);
            sb.DrawString(_informationfont, info1, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy), Color.White);
            fontvector = _informationfont.MeasureString(info2);
            sb.DrawString(_informationfont, info2, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy + 40), Color.White);

            sb.End();
        }

        protected override void DrawIntroductionScreen(SpriteBatch sb)
        {
            base.DrawIntroductionScreen(sb);

            string info = _translator.Translate("TouchpadInstructions");
            string info2 = _translator.Translate("ShootButtonInstructions");
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null);
            List<string> parts = SplitIntoLines(info, 30);
            // Offsets the block by half its extra height so it stays centred on y 490; three lines
            // give startpoint 50 and rows at 440, 490 and 540.
            int startpoint = (((parts.Count - 1) * 50) / 2);
            for (int lp = 0; lp < parts.Count; lp++)
            {
                Vector2 fontvector = _informationfont.MeasureString(parts[lp]);
                // The left column is centred on a fixed x of 450, independent of _camerawindow.
                sb.DrawString(_informationfont, parts[lp], new Vector2(450 - (fontvector.X / 2), 490 + (lp * 50) - startpoint), Color.Yellow);
            }

            parts = SplitIntoLines(info2, 30);
            startpoint = (((parts.Count -1) * 50) / 2);
            for (int lp = 0; lp < parts.Count; lp++)
            {
                Vector2 fontvector = _informationfont.MeasureString(parts[lp]);
                // The shoot instructions use the same vertical centring in a right-hand column at
                // x 1485.
                sb.DrawString(_informationfont, parts[lp], new Vector2(1485 - (fontvector.X / 2), 490 + (lp * 50) - startpoint), Color.Yellow);
            }
            string title = _translator.Translate("InstructionsTitle");
            Vector2 titlefontvector = _titlefont.MeasureString(title);
            // The heading is centred on both axes around the fixed point 960, 200.
            sb.DrawString(_titlefont, title, new Vector2(960- (titlefontvector.X/2), 200- (titlefontvector.Y/2)), Color.Yellow);
            sb.End();
        }
    }
}
