/*
 * Sets up the second level and the text shown between its rounds. LoadContent runs the base loader
 * first, then creates one projectile manager that the player ship and the AI manager both use,
 * three background layers in draw order, five buildings along the ground, and the level music.
 * StartNextRound lets the base move to the next round, gives the AI manager that round's enemy
 * numbers and switches to PLAYING. DrawNextRoundWindow draws the level name, the round number and
 * translated messages in its own sprite batch pass, on top of what the base draws.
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
    /// <summary>
    /// Second level: level three's building layout with a different wave mix and no world objects.
    /// </summary>
    public class LevelTwo: LevelBase, ILevel, IDisplayWindow
    {
        /// <summary>
        /// Only forwards the arguments. The base constructor takes the seed before the content
        /// manager, so the order differs from this signature.
        /// </summary>
        public LevelTwo(GraphicsDevice graphicsdevice, Rectangle camerawindow, IControllerDevice controller, ContentManager content, int randomiserseed, int startingscore)
            : base(graphicsdevice, camerawindow, controller, randomiserseed, content, startingscore)
        {
        }

        public override void LoadContent(ContentManager content, int randomiserseed)
        {
            // Runs first because _mapwidth, _groundy and the _backgrounds and _buildings lists are
            // used below.
            base.LoadContent(content, randomiserseed);

            // Created before the player ship and the AI manager so both get this same instance. It
            // is bounded by the map width and the ground line.
            _projectiles = new ProjectileManager(new SpriteBase(content.Load<Texture2D>("Level2/Projectile")), (int)_mapwidth, _groundy);

            _playerships = new List<ICollidable>();
            _playerships.Add(new PlayerShip(content, _projectiles, _playercontroller, 100));
            
            // Backgrounds draw in the order they are added, so the fixed sky goes first and sits
            // behind everything.
            _backgrounds.Add(new FixedBackground(content.Load<Texture2D>("Level2/Sky"), _camerawindow));

            ScrollableBackgroundLayer layer2 = new ScrollableBackgroundLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.MIDDLE);
            // The +64 drops the 1200-high hills layer by one ground-tile height.
            layer2.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level2/Hills"), _groundy - 1200 + 64, 1200);
            _backgrounds.Add(layer2);

            Texture2D groundtile = content.Load<Texture2D>("Level2/GroundTile");
            ScrollableBackgroundTileLayer layer1 = new ScrollableBackgroundTileLayer(_graphicsdevice, _camerawindow, (int)_mapwidth, _camerawindow.Height, ScrollableBackgroundLayerBase.LayerMod.FOREGROUND, groundtile.Width);
            // The layer's tile width comes from groundtile.Width, and the 64-high ground row
            // starts at _groundy.
            layer1.AddRepeatingSpriteToLayer(groundtile, _groundy, 64);
            // The decoration strip is 142 high and drawn from _groundy - 142, so it rests right on
            // the ground tiles.
            layer1.AddRepeatingSpriteToLayer(content.Load<Texture2D>("Level2/GroundTileDecoration"), _groundy - 142, 142);
            _backgrounds.Add(layer1);


            // Frames are 400 x 200 but buildings are drawn at 600 x 300, a scale of 1.5.
            AnimatedSpriteMap sheet = new AnimatedSpriteMap(content.Load<Texture2D>("Level2/Building"), new Vector2(400, 200), 5,5);
            // Integer division drops any remainder. A 4000-wide map gives gameblock 800, so the
            // buildings sit at x = 400, 1200, 2000, 2800 and 3600.
            int gameblock = (int)_mapwidth / 5;
            // Buildings are 600 x 300, placed at the centre of each fifth of the map with their
            // base on the ground.
            _buildings.Add(new Building(sheet, new Vector2(gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 2 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 3 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));
            _buildings.Add(new Building(sheet, new Vector2(gameblock * 4 + gameblock / 2, _groundy - 300), new Vector2(600, 300), 100, 100));

            // Must come after the buildings and projectiles exist, since the AI manager shares
            // those lists and _activeobjects with the level.
            _aimanager = new AIManager_Round(content, _mapwidth, _groundy, _activeobjects, _buildings, _projectiles, randomiserseed, _playercontroller.IsVirtualController);

            _gamemusic = content.Load<Song>("Music/Level2");
            // Music starts as soon as loading finishes, not when the first round begins.
            AudioManager.AudioManager.CurrentInstance.PlayMusic(_gamemusic);

            // Black score text, unlike yellow on level one.
            _scorestextcolour = Color.Black;
        }

        /// <summary>
        /// Brings in the fourth enemy number (2, 5, then 8) while the first number falls; the last
        /// number stays zero on this level.
        /// </summary>
        protected override void StartNextRound()
        {
            // The base moves to the next round first, so the switch below sees the new
            // _levelround.
            base.StartNextRound();
            switch (_levelround)
            {
                case 0:
                    _aimanager.Initialise(10, 5, 5, 2, 0);
                    break;
                case 1:
                    _aimanager.Initialise(10, 10, 5, 5, 0);
                    break;
                case 2:
                    _aimanager.Initialise(5, 15, 5, 8, 0);
                    break;
            }
            // Set for every round index, including values past 2 where no new wave was given.
            _levelplaystate = LevelStateEnum.PLAYING;
        }

        protected override void DrawNextRoundWindow(SpriteBatch sb)
        {
            base.DrawNextRoundWindow(sb);

            // Centres the level name on the screen using its measured width.
            Vector2 fontvector = _titlefont.MeasureString("Amun");
            int roundwindowy = _camerawindow.Height / 2;
            int roundwindowx = _camerawindow.Width / 2;
            sb.Begin(SpriteSortMode.Deferred, null, null, null, null);
            sb.DrawString(_titlefont, "Amun", new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 125), Color.Yellow);
            string title, info1, info2;
            // The round is shown counting from 1, so _levelround 0 reads "Round 1".
            title = _translator.Translate("Round") + " " + (_levelround + 1).ToString();
            info1 = "";
            // info2 stays empty except in round 0. Measuring and drawing an empty string draws
            // nothing.
            info2 = "";
            switch (_levelround)
            {
                case 0:
                    info1 = _translator.Translate("FightersIncoming");
                    info2 = _translator.Translate("WatchOutForMines");
                    break;
                case 1:
                case 2:
                    info1 = _translator.Translate("NextWaveIncoming");
                    break;
                // Index 3 follows the last wave and replaces the round title with the victory
                // text.
                case 3:
                    title = _translator.Translate("DefenseSuccessful");
                    info1 = _translator.Translate("WellDoneCommander");
                    break;
            }
            fontvector = _informationfont.MeasureString(title);
            // The three text lines sit 40 pixels apart at -40, 0 and +40 from the screen centre.
            sb.DrawString(_informationfont, title, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy - 40), Color.White);
            fontvector = _informationfont.MeasureString(info1);
            sb.DrawString(_informationfont, info1, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy), Color.White);
            fontvector = _informationfont.MeasureString(info2);
            sb.DrawString(_informationfont, info2, new Vector2(roundwindowx - (fontvector.X / 2), roundwindowy + 40), Color.White);

            // Closes the batch opened before the level name, so the base's drawing and this text
            // stay in separate passes.
            sb.End();
        }

    }
}
