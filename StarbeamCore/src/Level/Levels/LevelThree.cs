/*
 * Builds the level titled "Helios", reusing the LevelBase flow with its own content, AI settings
 * and round text. LoadContent first creates the projectile manager shared by the player ship and
 * the round-based AI manager. It then fills the inherited background, building and world-object
 * lists, including five steam jets that share one sprite sheet and one sound. StartNextRound gives
 * rounds 0 to 2 their own AI settings and always switches to PLAYING. DrawNextRoundWindow centres
 * the level name and the translated round messages on the camera window.
 */
using StarbeamCore;
using StarbeamCore.Backgrounds;
using StarbeamCore.Sprite;
using StarbeamCore.ControlDevices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Level;
using StarbeamCore.Level.AI;
using StarbeamCore.Objects;
using StarbeamCore.Displays;
using StarbeamCore.Objects.Features;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.Player;
using StarbeamCore.AudioManager;
using System.Collections.Generic;

namespace StarbeamCore.Level.Levels
{
    public class LevelThree : LevelBase, ILevel, IDisplayWindow
    {
        /// <summary>
        /// Unlike LevelOne, no introduction check is made here, so the level keeps the play state
        /// chosen by LevelBase.
        /// </summary>
        public LevelThree(GraphicsDevice graphicsdevice, Rectangle camerawindow, IControllerDevice controller, ContentManager content, int randomiserseed, int startingscore)
            :base(graphicsdevice, camerawindow, controller, randomiserseed, content, startingscore)
        {
        }

        public override void LoadContent(ContentManager content, int randomiserseed)
        {
            // Runs first because _mapwidth, _groundy and the inherited lists used below are not
            // set in this class.
            base.LoadContent(content, randomiserseed);
            
            // Created before the player ship and AI manager so both receive the same instance.
            _projectiles = new ProjectileManager(new SpriteBase(content.Load<Texture2D>("Level3/Projectile")), (int)_mapwidth, _groundy);

            _playerships = new List<ICollidable>();
            _playerships.Add(new PlayerShip(content, _projectiles, _playercontroller, 100));

            _backgrounds.Add(new FixedBackground(content.Load<Texture2D>("Level3/Sky"), _camerawindow));

            ScrollableBackgroundLayer layer2 = new ScrollableBackgroundLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.MIDDLE);
            // The mountains sit 64 lower than a plain _groundy - 1200 offset, 64 being the third
            // argument given to the ground tile row.
            layer2.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level3/Mountains"), _groundy - 1200 + 64, 1200);
            _backgrounds.Add(layer2);

            Texture2D groundtile = content.Load<Texture2D>("Level3/GroundTile");
            // The tile layer takes the ground tile's width, which is why that texture is loaded
            // into a local first.
            ScrollableBackgroundTileLayer layer1 = new ScrollableBackgroundTileLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.FOREGROUND, groundtile.Width);
            layer1.AddRepeatingSpriteToLayer(groundtile, _groundy, 64);
            layer1.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level3/GroundTileDecoration"), _groundy - 70, 70);
            _backgrounds.Add(layer1);

            // One sheet is shared by all five buildings, whose 600 by 300 size is larger than in
            // LevelOne.
            AnimatedSpriteMap sheet = new AnimatedSpriteMap(content.Load<Texture2D>("Level3/Building"), new Vector2(400, 200), 5, 5);
            int gameblock = (int)_mapwidth / 5;
            // Same five-block spacing as LevelOne, with each building centred in a fifth of the
            // map; the y offset of 300 equals the size vector's height.
            _buildings.Add(new Building(sheet, new Vector2(gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 2 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 3 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 4 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            
            // Receives the inherited object and building lists, the shared projectile manager and
            // the virtual-controller flag.
            _aimanager = new AIManager_Round(content, _mapwidth, _groundy, _activeobjects, _buildings, _projectiles, randomiserseed, _playercontroller.IsVirtualController);

            _gamemusic = content.Load<Song>("Music/Level3");
            AudioManager.AudioManager.CurrentInstance.PlayMusic(_gamemusic);

            // The steam jet sheet and sound are loaded once and shared by all five jets.
            AnimatedSpriteMapRToL steamjetsheet = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Level3/Steamjet"), new Vector2(64, 342), 3, 2);            
            SoundEffect steamjetsound = content.Load<SoundEffect>("Sounds/SteamJet");
            // Jet x positions are fixed values, not scaled by _mapwidth as the buildings are; the
            // y offset of 683 is one less than the 684 height.
            _worldobjects.Add(new SteamJet(steamjetsheet, new Vector2(500, _groundy-683), new Vector2(128, 684), steamjetsound));
            _worldobjects.Add(new SteamJet(steamjetsheet, new Vector2(1500, _groundy - 683), new Vector2(128, 684), steamjetsound));
            _worldobjects.Add(new SteamJet(steamjetsheet, new Vector2(2600, _groundy - 683), new Vector2(128, 684), steamjetsound));
            _worldobjects.Add(new SteamJet(steamjetsheet, new Vector2(3800, _groundy - 683), new Vector2(128, 684), steamjetsound));
            _worldobjects.Add(new SteamJet(steamjetsheet, new Vector2(5000, _groundy - 683), new Vector2(128, 684), steamjetsound));

            // Colour the inherited score drawing uses for this level.
            _scorestextcolour = Color.BlueViolet;

        }

        protected override void StartNextRound()
        {
            base.StartNextRound();
            // The first AI argument drops from 5 to 0 while the others rise by round, ending at 0,
            // 20, 5, 5, 8; rounds outside 0 to 2 make no Initialise call.
            switch (_levelround)
            {
                case 0:
                    _aimanager.Initialise(5, 15, 5, 2, 2);
                    break;
                case 1:
                    _aimanager.Initialise(0, 15, 5, 5, 5);
                    break;
                case 2:
                    _aimanager.Initialise(0, 20, 5, 5, 8);
                    break;
            }
            // Set after the switch, so it applies to every round value, including those with no AI
            // setup.
            _levelplaystate = LevelStateEnum.PLAYING;
        }

        protected override void DrawNextRoundWindow(SpriteBatch sb)
        {
            base.DrawNextRoundWindow(sb);

            // The level name is centred by subtracting half its measured width from the camera
            // centre.
            Vector2 fontvector = _titlefont.MeasureString("Helios");
            int roundwindowy = _camerawindow.Height / 2;
            int roundwindowx = _camerawindow.Width / 2;
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null);
            sb.DrawString(_titlefont, "Helios", new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 125), Color.Yellow);
            string title, info1, info2;
            // _levelround is zero-based, so the shown round number is one higher.
            title = _translator.Translate("Round") + " " + (_levelround + 1).ToString();
            info1 = "";
            info2 = "";
            switch (_levelround)
            {
                case 0:
                    // Only round 0 fills both info lines; rounds 1 and 2 leave info2 empty.
                    info1 = _translator.Translate("EnemiesIncoming");
                    info2 = _translator.Translate("DetectingSensorAnomolies");
                    break;
                case 1:
                case 2:
                    info1 = _translator.Translate("NextWaveIncoming");
                    break;
                // Round 3 swaps the round title for the success message.
                case 3:
                    title = _translator.Translate("DefenseSuccessful");
                    info1 = _translator.Translate("WellDoneCommander");
                    break;
            }
            // Each line is centred on its own measured width, on rows 40 above, at and 40 below
            // the camera centre.
            fontvector = _informationfont.MeasureString(title);
            sb.DrawString(_informationfont, title, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 40), Color.White);
            fontvector = _informationfont.MeasureString(info1);
            sb.DrawString(_informationfont, info1, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy), Color.White);
            fontvector = _informationfont.MeasureString(info2);
            sb.DrawString(_informationfont, info2, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy + 40), Color.White);

            sb.End();
        }
    }
}
