/*
 * Runs the game as a chain of screens, with one held at a time in _currentdisplay; Update and Draw
 * forward to it every frame. Each screen raises an event whose handler builds the next screen and
 * swaps it in: input selection, start menu, intro videos, four levels, then game over or game
 * completed, then share menus. The running score lives in _totalscore, is passed into each level
 * and read back when the level ends, and reaches the high-score table at the end. Between levels
 * and after game over an advert plays, and the next screen is shown only when the advert manager
 * reports it finished. Everything is drawn on a fixed 1920x1080 canvas that is then scaled onto
 * the real display.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AnimatedVideoScreens;
using StarbeamCore.ControlDevices;
using StarbeamCore.ControlDevices.Helpers;
using StarbeamCore.Highscores;
using StarbeamCore.Level;
using StarbeamCore.Level.Levels;
using StarbeamCore.Menus;
using StarbeamCore.Reviews;
using StarbeamCore.Translation;
using System;
using System.Collections.Generic;
using Starbeam_Droid.Adverts;

namespace Starbeam_Droid
{
    
    public class StarbeamGame : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private Rectangle _gamewindow;
        /// <summary>
        /// The screen that currently receives Update, Draw and backgrounding calls; replacing it is
        /// how the game moves between screens.
        /// </summary>
        private StarbeamCore.Displays.IDisplayWindow _currentdisplay;
        /// <summary>
        /// Chosen once in the input selection menu and then passed to every later screen and level.
        /// </summary>
        private StarbeamCore.ControlDevices.IControllerDevice _currentcontroller;                
        /// <summary>
        /// Factor that maps the 1920x1080 canvas onto the physical display, set by
        /// CalculateRedrawScale.
        /// </summary>
        private float _maindisplayscale;
        /// <summary>
        /// Off-screen canvas that the current display draws into before it is scaled onto the back
        /// buffer.
        /// </summary>
        private RenderTarget2D _gamewindowbuffer;
        private AdvertManager _advertmanager;
        /// <summary>
        /// Score carried across levels: each level starts from it and writes its own Score back
        /// into it on completion or failure.
        /// </summary>
        private int _totalscore;

        /// <summary>
        /// The advert manager comes from the caller, and its AdvertCompleted event gates the move
        /// to the next screen after a level or a game over.
        /// </summary>
        public StarbeamGame(AdvertManager admanager)
        {
            _graphics = new GraphicsDeviceManager(this);
            _advertmanager = admanager;
            Content.RootDirectory = "Content";
            IsMouseVisible = true;            
        }

        protected override void Initialize()
        {
            // The back buffer takes the full size of the display mode, so Draw can centre the
            // scaled canvas within it.
            _graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            _graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            _graphics.ApplyChanges();
            // The scale must exist before TouchConvertor.Initialise receives it below.
            CalculateRedrawScale();

            base.Initialize();
            // The canvas size is fixed at 1920x1080 and must match the constants in
            // CalculateRedrawScale.
            _gamewindow = new Rectangle(0, 0, 1920, 1080);
            // Created after base.Initialize, at canvas size rather than screen size, so screens
            // always draw in canvas coordinates.
            _gamewindowbuffer = new RenderTarget2D(GraphicsDevice, _gamewindow.Width, _gamewindow.Height);
            TouchConvertor.Initialise(_gamewindow, _maindisplayscale);
            // The first screen must be set here because Update dereferences _currentdisplay on
            // every frame.
            ShowGamePadSelectMenu();
        }

        private void ShowGamePadSelectMenu()
        {
            GamePadSelectMenu menu = new GamePadSelectMenu(_gamewindow, Content, false);
            // pad is -2 for touch, -1 for keyboard, and any other value is passed on as the
            // gamepad number.
            menu.GamePadSelected += (pad) => {
                switch (pad)
                {
                    case -2:
                        // The touch controller is given the whole physical display, not the
                        // canvas, matching Draw, which paints it after the scaled canvas straight
                        // onto the back buffer.
                        _currentcontroller = new TouchScreenVirtualController(new Rectangle(0, 0, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height), Content);
                        TrackEvent("Touch_Input_Selected");
                        break;
                    case -1:
                        _currentcontroller = new KeyboardController();
                        TrackEvent("Keyboard_Input_Selected");
                        break;
                    default:
                        _currentcontroller = new GamepadController(pad);
                        TrackEvent("Gamepad_Input_Selected");
                        break;
                }
                // -1 marks no new high score; false is passed for forcestartmusic, while other
                // callers keep the default of true.
                ShowStartMenu(-1, false);
            };
            _currentdisplay = menu;
        }

        /// <summary>
        /// newhighscoreindex is the position returned by the high-score table after a finished
        /// game, or -1 when there is no score to show.
        /// </summary>
        private void ShowStartMenu(int newhighscoreindex, bool forcestartmusic = true)
        {
            // Every screen change puts the controller into single-touch mode before the new screen
            // is built with it.
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            StartMenu menu = new StartMenu(_gamewindow, Content, _currentcontroller, true, true, newhighscoreindex, forcestartmusic);
            menu.StartGameEvent += () => { StartGame(); };
            menu.QuitGameEvent += () => { Exit(); };
            _currentdisplay = menu;
        }

        private void StartGame()
        {
            // Resetting here makes each new game start from zero, while retries after game over
            // still pass through the start menu.
            _totalscore = 0;
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelOneIntroScreen leveloneIntro = new LevelOneIntroScreen(_gamewindow, Content, _currentcontroller);
            TranslationManager tmanager = TranslationManager.CurrentInstance;
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("DeviceCulture", tmanager.CurrentCultureName);
            TrackEvent("Game_Start", eventData);
            leveloneIntro.VideoScreenCompleted += () => { StartLevelOne(); };
            _currentdisplay = leveloneIntro;
            // Counts each started game for the review manager, which is later asked to show a
            // review after game over or completion.
            new ReviewsManager().IncrementPlaysCount();
        }

        /// <summary>
        /// async void means callers never wait: the event is sent later, and only if App Center
        /// Analytics reports itself enabled.
        /// </summary>
        private async void TrackEvent(string eventname)
        {
            if (await Analytics.IsEnabledAsync())
            {
                Analytics.TrackEvent(eventname);
            }

        }

        private async void TrackEvent(string eventname, Dictionary<string, string> properties)
        {
            if (await Analytics.IsEnabledAsync())
            {
                Analytics.TrackEvent(eventname, properties);
            }

        }

        private void StartLevelOne()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            // The inactive sleep time, in whole seconds, and the score so far are passed in; the
            // level keeps the score running in its own Score.
            LevelOne level = new LevelOne(GraphicsDevice, _gamewindow, _currentcontroller, Content, (int)InactiveSleepTime.TotalSeconds, _totalscore);
            level.LevelCompletedEvent += (o) => {
                // Reads the level's score before disposing it, so the running total survives into
                // the next level.
                _totalscore = level.Score;
                TrackEvent("Level_One_Completed");
                o.Dispose();
                LevelTwoIntroScreen intro = new LevelTwoIntroScreen(_gamewindow, Content, _currentcontroller);
                intro.VideoScreenCompleted += () => { StartLevel2(); };
                // Set to null first so the lambda below can refer to itself and unsubscribe.
                AdvertCompletedDelegate ac = null;
                ac = () =>
                {
                    _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
                    // Removing itself means this handler runs only for this advert; left
                    // subscribed, a later advert would also switch to this intro.
                    _advertmanager.AdvertCompleted -= ac;
                    // The intro was built before the advert played, so its controller delay is
                    // reset just before it becomes the current screen.
                    intro.ResetControllerDelay();
                    _currentdisplay = intro;
                };
                _advertmanager.AdvertCompleted += ac;
                // The finished level stays in _currentdisplay while the advert plays; the intro
                // replaces it only in the completion handler above.
                _advertmanager.ShowAdvert();
            };
            level.LevelFailedEvent += (o, reason) => {
                _totalscore = level.Score;
                o.Dispose();
                // Quitting goes back to the start menu with the default music setting, skipping
                // the game-over screen, its high-score update and its analytics event.
                if (reason == GameOverReasonEnum.QUIT)
                {
                    ShowStartMenu(-1);
                }
                else
                {
                    ShowGameOver(reason);
                    if (reason == GameOverReasonEnum.DIED)
                    {
                        TrackEvent("Level_One_Died");
                    }
                    else
                    {
                        TrackEvent("Level_One_ColoniesLost");
                    }
                    
                }
            };
            _currentdisplay = level;
            TrackEvent("Level_One_Started");
        }

        /// <summary>
        /// Shows the level two intro directly, without the advert step used in the level one
        /// completion handler.
        /// </summary>
        private void ShowLevel2Intro()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelTwoIntroScreen leveltwointro = new LevelTwoIntroScreen(_gamewindow, Content, _currentcontroller);
            leveltwointro.VideoScreenCompleted += () => { StartLevel2(); };
            _currentdisplay = leveltwointro;

        }

        /// <summary>
        /// Same pattern as level one: its completion runs an advert, then the level three intro,
        /// and its failure leads to the menu or game over.
        /// </summary>
        private void StartLevel2()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelTwo level = new LevelTwo(GraphicsDevice, _gamewindow, _currentcontroller, Content, (int)InactiveSleepTime.TotalSeconds, _totalscore);
            level.LevelCompletedEvent += (o) => {
                _totalscore = level.Score;
                o.Dispose();
                TrackEvent("Level_Two_Completed");
                LevelThreeIntroScreen intro = new LevelThreeIntroScreen(_gamewindow, Content, _currentcontroller);
                intro.VideoScreenCompleted += () => { StartLevel3(); };
                AdvertCompletedDelegate ac = null;
                ac = () =>
                {
                    _advertmanager.AdvertCompleted -= ac;
                    _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
                    intro.ResetControllerDelay();
                    _currentdisplay = intro;
                };
                _advertmanager.AdvertCompleted += ac;
                _advertmanager.ShowAdvert();
            };
            level.LevelFailedEvent += (o, reason) => {
                _totalscore = level.Score;
                o.Dispose();
                if (reason == GameOverReasonEnum.QUIT)
                {
                    ShowStartMenu(-1);
                }
                else
                {
                    ShowGameOver(reason);
                    if (reason == GameOverReasonEnum.DIED)
                    {
                        TrackEvent("Level_Two_Died");
                    }
                    else
                    {
                        TrackEvent("Level_Two_ColoniesLost");
                    }
                }
            };
            _currentdisplay = level;
            TrackEvent("Level_Two_Started");
        }

        private void ShowLevel3Intro()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelThreeIntroScreen intro = new LevelThreeIntroScreen(_gamewindow, Content, _currentcontroller);
            intro.VideoScreenCompleted += () => { StartLevel3(); };
            _currentdisplay = intro;
        }

        /// <summary>
        /// Level three follows the same pattern, leading into the level four intro.
        /// </summary>
        private void StartLevel3()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelThree level = new LevelThree(GraphicsDevice, _gamewindow, _currentcontroller, Content, (int)InactiveSleepTime.TotalSeconds, _totalscore);
            level.LevelCompletedEvent += (o) => {
                _totalscore = level.Score;
                o.Dispose();
                TrackEvent("Level_Three_Completed");
                LevelFourIntroScreen intro = new LevelFourIntroScreen(_gamewindow, Content, _currentcontroller);
                intro.VideoScreenCompleted += () => { StartLevelFour(); };
                AdvertCompletedDelegate ac = null;
                ac = () =>
                {
                    _advertmanager.AdvertCompleted -= ac;
                    _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
                    intro.ResetControllerDelay();
                    _currentdisplay = intro;
                };
                _advertmanager.AdvertCompleted += ac;
                _advertmanager.ShowAdvert();
            };
            level.LevelFailedEvent += (o, reason) => {
                _totalscore = level.Score;
                o.Dispose();
                if (reason == GameOverReasonEnum.QUIT)
                {
                    ShowStartMenu(-1);
                }
                else
                {
                    ShowGameOver(reason);
                    if (reason == GameOverReasonEnum.DIED)
                    {
                        TrackEvent("Level_Three_Died");
                    }
                    else
                    {
                        TrackEvent("Level_Three_ColoniesLost");
                    }
                }
            };
            _currentdisplay = level;
            TrackEvent("Level_Three_Started");
        }

        private void ShowLevel4Intro()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelFourIntroScreen intro = new LevelFourIntroScreen(_gamewindow, Content, _currentcontroller);
            intro.VideoScreenCompleted += () => { StartLevelFour(); };
            _currentdisplay = intro;
        }

        /// <summary>
        /// The last level: completion goes straight to the game-completed screen with no advert
        /// step.
        /// </summary>
        private void StartLevelFour()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            LevelFour level = new LevelFour(GraphicsDevice, _gamewindow, _currentcontroller, Content, (int)InactiveSleepTime.TotalSeconds, _totalscore);
            level.LevelCompletedEvent += (o) => {
                _totalscore = level.Score;
                o.Dispose();
                TrackEvent("Level_Four_Completed");
                // Completion bonus added after the level's own score is read; for example, a level
                // score of 120000 becomes 170000 for the completed screen and the high-score
                // table.
                _totalscore += 50000;
                ShowGameCompletedScreen();
            };
            level.LevelFailedEvent += (o, reason) => {
                _totalscore = level.Score;
                o.Dispose();
                if (reason == GameOverReasonEnum.QUIT)
                {
                    ShowStartMenu(-1);
                }
                else
                {
                    ShowGameOver(reason);
                    if (reason == GameOverReasonEnum.DIED)
                    {
                        TrackEvent("Level_Four_Died");
                    }
                    else
                    {
                        TrackEvent("Level_Four_ColoniesLost");
                    }
                }
            };
            _currentdisplay = level;
            TrackEvent("Level_Four_Started");
        }

        /// <summary>
        /// The screen is built with the final score, and the high-score table is updated right
        /// away, before the player dismisses the screen.
        /// </summary>
        private void ShowGameOver(GameOverReasonEnum reason)
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            GameOverScreen screen = new GameOverScreen(_gamewindow, Content, _currentcontroller, reason, _totalscore);
            HighScoresTable scoresmanager = new HighScoresTable();
            // The returned index is captured by the handlers below and decides which screen
            // follows the advert.
            int scoreindex = scoresmanager.UpdateScoreTable(_totalscore);
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            ShareMenu sharemenu = new ShareMenu(_gamewindow, Content, _currentcontroller, _totalscore, ShareMenu.ShareScreenEnum.HIGHSCORE, true);
            screen.ScreenDismissedEvent += () => {
                AdvertCompletedDelegate ac = null;
                ac = () =>
                {
                    _advertmanager.AdvertCompleted -= ac;
                    // Index 0 means the top score: a high-score share menu with its own music
                    // comes first, then the start menu highlighting entry 0.
                    if (scoreindex == 0)
                    {
                        sharemenu.ScreenDismissed += (o) => {
                            ShowStartMenu(0);
                            new ReviewsManager().ShowReview();
                        };
                        MediaPlayer.Play(Content.Load<Song>("Music/GameFinished"));
                        _currentdisplay = sharemenu;
                    }
                    else
                    {
                        // Any other index goes straight to the start menu, which receives it as
                        // newhighscoreindex.
                        ShowStartMenu(scoreindex);
                        new ReviewsManager().ShowReview();
                    }
                };
                _advertmanager.AdvertCompleted += ac;
                _advertmanager.ShowAdvert();
            };
            _currentdisplay = screen;
        }

        /// <summary>
        /// Reached only from the level four completion handler, after the bonus has been added to
        /// _totalscore.
        /// </summary>
        private void ShowGameCompletedScreen()
        {
            _currentcontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            GameCompletedScreen videoscreen = new GameCompletedScreen(_gamewindow, Content, _currentcontroller, _totalscore);
            HighScoresTable scoresmanager = new HighScoresTable();
            // The table is updated while the video screen is built, and the index is held for the
            // share and start menus that follow.
            int scoreindex = scoresmanager.UpdateScoreTable(_totalscore);
            videoscreen.VideoScreenCompleted += () => { ShowShareCompleted(scoreindex); };
            _currentdisplay = videoscreen;
            TrackEvent("Game_Completed");
        }

        /// <summary>
        /// Unlike game over, the share menu always appears after completion, whatever the
        /// high-score index is.
        /// </summary>
        private void ShowShareCompleted(int highscoreindex)
        {
            ShareMenu sharemenu = new ShareMenu(_gamewindow, Content, _currentcontroller, _totalscore, ShareMenu.ShareScreenEnum.COMPLETED, true);
            sharemenu.ScreenDismissed += (o) => {
                ShowStartMenu(highscoreindex);
                new ReviewsManager().ShowReview();
            };
            _currentdisplay = sharemenu;

        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);            
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Screens receive elapsed time in milliseconds as a double rather than the GameTime
            // object.
            _currentdisplay.Update(gameTime.ElapsedGameTime.TotalMilliseconds);
        }

        /// <summary>
        /// The constants are 1/1920 and 1/1080, and the smaller ratio wins so the whole canvas
        /// fits. Example: a 2400x1080 display gives xscale 1.25 and yscale 1.0, so the scale is
        /// 1.0.
        /// </summary>
        private void CalculateRedrawScale()
        {
            float xscale = 0.00052083336f * GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            float yscale = 0.00092592593f * GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            _maindisplayscale = xscale < yscale ? xscale : yscale;
        }

        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
  
            // First pass: the current screen draws onto the canvas-sized buffer on a black
            // background.
            _spriteBatch.GraphicsDevice.SetRenderTarget(_gamewindowbuffer);
            GraphicsDevice.Clear(Color.Black);
            _currentdisplay.Draw(_spriteBatch);
            _spriteBatch.GraphicsDevice.SetRenderTarget(null);
            // Centres the scaled canvas and leaves black bars. With 2400x1080 at scale 1.0, winx =
            // (2400 - 1920) / 2 = 240 and winy = 0.
            int winx = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width - (int)(_gamewindow.Width * _maindisplayscale)) / 2;
            int winy = (GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height - (int)(_gamewindow.Height * _maindisplayscale)) / 2;
            Rectangle overscandestination = new Rectangle(winx, winy, (int)(_gamewindow.Width * _maindisplayscale), (int)(_gamewindow.Height * _maindisplayscale));
            // Clears the back buffer to black, so any bars around the canvas stay black.
            GraphicsDevice.Clear(Color.Black);


            _spriteBatch.Begin();
            // Second pass: the whole canvas is stretched into the centred destination rectangle.
            _spriteBatch.Draw(_gamewindowbuffer, overscandestination, _gamewindow, Color.White);
            _spriteBatch.End();

            // Drawable controllers, such as the on-screen touch controls, are drawn after the
            // canvas in screen coordinates, unscaled and on top of the game.
            if(_currentcontroller is IDrawableController)
            {
                ((IDrawableController)_currentcontroller).Draw(_spriteBatch);
            }
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
            // The null-conditional skips the call when no screen has been set yet, and otherwise
            // lets the current screen react to the app leaving the foreground.
            _currentdisplay ?.OnBackgrounding();
        }

    }



}
