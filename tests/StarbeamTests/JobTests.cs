/*
 * Drives the whole game on GameHost's thread, mostly through reflection. Each test calls
 * StarbeamGame's private methods (menus, level starts, Update, Draw), raises menu events and reads
 * private fields to see which display is current and what state it is in. Time passes only through
 * Step, so timers move by exact millisecond amounts, and a ScriptedController feeds input frame by
 * frame. The game object and its fields are shared by every test in the run, so each test that
 * uses it first calls a method that opens the screen it needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AnimatedVideoScreens;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Highscores;
using StarbeamCore.Level;
using StarbeamCore.Level.AI;
using StarbeamCore.Level.Levels;
using StarbeamCore.Menus;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI.Enemies;
using StarbeamCore.Objects.Features;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Reviews;
using StarbeamCore.Translation;
using Xunit;
using static StarbeamTests.GameHost;
using Button = StarbeamCore.ControlDevices.ControllerBase.ButtonEnum;

namespace StarbeamTests
{
    /// <summary>
    /// One test for each thing the game offers a player, through the game as StarbeamGame joins it.
    /// </summary>
    public class JobTests : StorageTest
    {
        [Fact]
        public void ControllerChoiceSetsTheControllerAndOpensTheStartMenu()
        {
            Run(game =>
            {
                // GamePadSelected is raised with the argument the menu would pass. The assertions
                // show that -1 picks the keyboard, -2 the touch screen and a positive number a
                // gamepad with that pad number.
                Call(game, "ShowGamePadSelectMenu");
                var menu = (GamePadSelectMenu)game.Display();

                Raise(menu, "GamePadSelected", -1);
                Assert.IsType<KeyboardController>(Get<IControllerDevice>(game, "_currentcontroller"));
                Assert.IsType<StartMenu>(game.Display());

                // The old menu object is raised again after the start menu has replaced it, so the
                // game's handler must stay subscribed to it.
                Raise(menu, "GamePadSelected", -2);
                Assert.IsType<TouchScreenVirtualController>(Get<IControllerDevice>(game, "_currentcontroller"));

                Raise(menu, "GamePadSelected", 1);
                // The cast in Get<GamepadController> throws unless the controller is a gamepad, so
                // this line checks the type as well as the pad number.
                Assert.Equal(1, Get<GamepadController>(game, "_currentcontroller")._padnumber);
            });
        }

        [Fact]
        public void StartMenuSwapsToHighScoresAndStartsAGame()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                Call(game, "ShowStartMenu", -1, false);
                var menu = (StartMenu)game.Display();
                // The options carry the keyboard's wording because ScriptedController returns
                // KeyboardController's prompt strings.
                Assert.Equal(new[] { "Press Enter to start", "Press Escape to exit" }, Get<List<string>>(menu, "_menuoptions"));
                Assert.False(Get<bool>(menu, "_playmusic"));
                // The background is compared by reference. After 5001 ms it must be a different
                // page, and after 5000 ms more the first page again, so the pages alternate about
                // every five seconds.
                var mainpage = menu.Background;
                Call(game, "Draw", new GameTime());

                game.Step(5001);
                Assert.NotSame(mainpage, menu.Background);
                Call(game, "Draw", new GameTime());
                game.Step(5000);
                Assert.Same(mainpage, menu.Background);

                // Press holds START for one 16 ms frame and releases it for another. A start press
                // here leads to level one's story screen.
                pad.Press(Button.BUTTON_START, game.Step);
                Assert.IsType<LevelOneIntroScreen>(game.Display());
            });
        }

        [Fact]
        public void StoryScreenIsSkippedOnlyAfterOneSecond()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                Call(game, "StartGame");
                Assert.IsType<LevelOneIntroScreen>(game.Display());

                // A is held throughout. At 500 ms the story screen stays, but at 1100 ms in total
                // it gives way to LevelOne.
                pad.Hold(Button.BUTTON_A);
                game.Step(500);
                Assert.IsType<LevelOneIntroScreen>(game.Display());
                game.Step(600);
                Assert.IsType<LevelOne>(game.Display());
            });
        }

        [Fact]
        public void LevelOneCountsDownToRoundOneWhereTheShipMovesAndFiresForward()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                // Starting level one directly skips the story. The level opens in
                // LOADING_NEXT_ROUND and is PLAYING within 5001 ms.
                Call(game, "StartLevelOne");
                var level = (LevelOne)game.Display();
                Assert.Equal("LOADING_NEXT_ROUND", State(level));
                game.Step(5001);
                Assert.Equal("PLAYING", State(level));

                var ship = Get<List<ICollidable>>(level, "_playerships")[0];
                var startx = ship.Position.X;
                // With the stick pushed right and A held, a 100 ms step and a 16 ms step must move
                // the ship right and leave exactly one active player shot.
                pad.Stick = new Vector2(1, 0);
                pad.Hold(Button.BUTTON_A);
                game.Step(100);
                game.Step(16);

                Assert.True(ship.Position.X > startx);
                var shots = Get<List<Projectile>>(Get<ProjectileManager>(level, "_projectiles"), "_projectiles")
                    .Where(p => p.IsActive && p.DamageType == ProjectileType.PLAYER).ToList();
                Assert.Single(shots);
                // The shot's x minus the ship's right edge (Position.X + Size.X) must be between 1
                // and 400, so a shot appears ahead of the ship's front and not inside it.
                Assert.InRange(shots[0].Position.X - (ship.Position.X + ship.Size.X), 1, 400);
                Assert.NotEmpty(Get<List<ICollidable>>(level, "_activeobjects"));
            });
        }

        [Fact]
        public void LevelsTwoToFourPlayWithTheirOwnFeatures()
        {
            Run(game =>
            {
                game.Use(new ScriptedController());
                // Levels two and three are started in turn on the same game. After the 5001 ms
                // countdown and one more second, each must be PLAYING with enemies active.
                foreach (var start in new[] { "StartLevel2", "StartLevel3" })
                {
                    Call(game, start);
                    var level = (LevelBase)game.Display();
                    game.Step(5001);
                    game.Step(1000);
                    Assert.Equal("PLAYING", State(level));
                    Assert.NotEmpty(Get<List<ICollidable>>(level, "_activeobjects"));
                }
                // After the loop the display is level three, which must hold exactly five SteamJet
                // world objects.
                Assert.Equal(5, Get<List<ITexturedObject>>(game.Display(), "_worldobjects").OfType<SteamJet>().Count());

                Call(game, "StartLevelFour");
                var four = (LevelFour)game.Display();
                game.Step(5001);
                game.Step(16);
                game.Step(16);
                var enemies = Get<List<ICollidable>>(four, "_activeobjects");
                // Two 16 ms frames after the countdown, level four has six active objects. enemies
                // is the level's own list, so later counts see what the level adds to it.
                Assert.Equal(6, enemies.Count);

                // Setting _eruptiontimer to 1 makes the next 16 ms frame run it out. The first
                // time, the AI manager stops spawning. The second time, 30 FallingBoulder and 3
                // MassiveBoulder objects join the active list.
                Set(four, "_eruptiontimer", 1);
                game.Step(16);
                Assert.False(Get<IAIManager>(four, "_aimanager").AllowSpawning);
                Set(four, "_eruptiontimer", 1);
                game.Step(16);
                Assert.Equal(30, enemies.OfType<FallingBoulder>().Count());
                Assert.Equal(3, enemies.OfType<MassiveBoulder>().Count());
            });
        }

        [Fact]
        public void PauseOnBackgroundingResumeAndQuitToTheStartMenu()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                Call(game, "StartLevelOne");
                var level = (LevelOne)game.Display();
                game.Step(5001);

                // OnDeactivated is called with the game as sender, as when the window loses focus,
                // and it must pause the running level. A single A press resumes it.
                Call(game, "OnDeactivated", game, EventArgs.Empty);
                Assert.Equal("PAUSED", State(level));
                pad.Press(Button.BUTTON_A, game.Step);
                Assert.Equal("PLAYING", State(level));

                // Each later press waits 500 ms first, because RuleTests shows that a press
                // straight after pausing or resuming is ignored. START pauses again, and MENU from
                // the pause screen quits to the start menu.
                game.Step(500);
                pad.Press(Button.BUTTON_START, game.Step);
                Assert.Equal("PAUSED", State(level));
                game.Step(500);
                pad.Press(Button.BUTTON_MENU, game.Step);
                Assert.IsType<StartMenu>(game.Display());
            });
        }

        [Fact]
        public void LevelWonLeadsOnAndTheLastLevelEndsInTheCompletedScreen()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                Call(game, "StartLevelOne");
                // Raising level one's completion leads to the level two story screen.
                Call(game.Display(), "InvokeLevelCompleted");
                Assert.IsType<LevelTwoIntroScreen>(game.Display());

                // The running total starts at 1200, and level four's countdown is set to 1 ms so
                // one frame finishes it. The total becomes 51200, so finishing level four this way
                // adds 50000, and that total tops the fresh high score table.
                Set(game, "_totalscore", 1200);
                Call(game, "StartLevelFour");
                var four = (LevelFour)game.Display();
                game.Step(5001);
                Set(four, "_countdowntimer", 1);
                game.Step(16);
                Assert.Equal(51200, Get<int>(game, "_totalscore"));
                Assert.IsType<GameCompletedScreen>(game.Display());
                Assert.Equal(51200, new HighScoresTable().Scores[0].Score);

                // The completed screen takes no input, so two minute-long steps run it to its end,
                // and the share menu follows with the game-complete text.
                game.Step(60000);
                game.Step(60000);
                var share = Assert.IsType<ShareMenu>(game.Display());
                Assert.Equal("I saved all four colonies! Can you?", share.ShareText);
                // The share menu is given one second before A, as it needs before accepting a
                // press. A then continues to the start menu.
                game.Step(1000);
                pad.Press(Button.BUTTON_A, game.Step);
                Assert.IsType<StartMenu>(game.Display());
            });
        }

        [Fact]
        public void GameOverShowsTheScoreThenTheShareMenuForANewTopScore()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                // The running total is zeroed because the game object, and the score it carries,
                // come from earlier tests.
                Set(game, "_totalscore", 0);
                Call(game, "StartLevelOne");
                var level = (LevelOne)game.Display();
                game.Step(5001);
                // 500 points are added and the ship is hit for 1000, which kills it. One frame
                // plus 2000 ms lets the dying delay pass, so the game over screen appears with
                // reason DIED and a final score of 500.
                level.AddToScore(500, Vector2.Zero);
                Get<List<ICollidable>>(level, "_playerships")[0].Hit(1000);
                game.Step(16);
                game.Step(2000);

                var screen = Assert.IsType<GameOverScreen>(game.Display());
                Assert.Equal(GameOverReasonEnum.DIED, Get<GameOverReasonEnum>(screen, "_reason"));
                Assert.Equal(500, Get<int>(screen, "_finalscore"));
                // After a second, A dismisses the game over screen. Because 500 is a new top score
                // in empty storage, the share menu follows, and after it the start menu marks slot
                // 0 as the new high score.
                game.Step(1000);
                pad.Press(Button.BUTTON_A, game.Step);
                Assert.IsType<ShareMenu>(game.Display());

                game.Step(1000);
                pad.Press(Button.BUTTON_A, game.Step);
                var menu = Assert.IsType<StartMenu>(game.Display());
                Assert.Equal(0, Get<int>(menu, "newhighscoreindex"));
            });
        }

        [Fact]
        public void ShareMenuSharesTheScoreWithTheLinkOrContinues()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                // ShareMenu is built outside the game with its own pad, a score of 1234 and the
                // HIGHSCORE kind, and it is stepped by calling menu.Update directly.
                var menu = new ShareMenu(new Rectangle(0, 0, 1920, 1080), game.Content, pad, 1234, ShareMenu.ShareScreenEnum.HIGHSCORE);
                var dismissed = 0;
                menu.ScreenDismissed += (o) => dismissed++;
                // The first 1000 ms let the menu accept presses.
                menu.Update(1000);

                // MENU shares: Share.RequestAsync writes the score text and the link to standard
                // output, and the menu is dismissed once.
                var shared = Output(() => pad.Press(Button.BUTTON_MENU, menu.Update));
                Assert.Contains("I scored '1234' points. Can you beat it?", shared);
                Assert.Contains("https://starbeam-games.example/api/StarbeamRedirect/RedirectForPlatform", shared);
                Assert.Equal(1, dismissed);

                // After 500 ms more, A dismisses the menu again without writing anything, so only
                // MENU shares.
                menu.Update(500);
                Assert.Equal("", Output(() => pad.Press(Button.BUTTON_A, menu.Update)));
                Assert.Equal(2, dismissed);
            });
        }

        [Fact]
        public void HighScoresAreKeptAcrossRuns()
        {
            // The 300 written through one table is read by a second, new table, so the table must
            // persist between instances. Slot 0 holds 300 and slot 1 stays invalid.
            Assert.Equal(0, new HighScoresTable().UpdateScoreTable(300));
            var table = new HighScoresTable();
            Assert.Equal(300, table.Scores[0].Score);
            Assert.False(table.Scores[1].IsValid);
        }

        [Fact]
        public void ReviewIsRequestedAfterMoreThanTwoPlaysOnlyOnce()
        {
            // Three plays are enough for a review, while RuleTests shows two are not. The first
            // ShowReview writes the store review request and the second writes nothing.
            var reviews = new ReviewsManager();
            for (int play = 0; play < 3; play++)
            {
                reviews.IncrementPlaysCount();
            }

            Assert.Contains("review requested", Output(reviews.ShowReview));
            Assert.Equal("", Output(reviews.ShowReview));
        }

        [Fact]
        public void GameEventsAreTracked()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                game.Use(pad);
                // Everything inside Output is captured: starting the game, starting level one, and
                // destroying every building after the countdown, which fails the level with
                // DESTROYED.
                var events = Output(() =>
                {
                    Call(game, "StartGame");
                    Call(game, "StartLevelOne");
                    game.Step(5001);
                    Get<List<Building>>(game.Display(), "_buildings").ForEach(b => b.Hit(1000));
                    game.Step(16);
                });
                // TrackEvent writes each property as key=value after the event name, so Game_Start
                // must carry the current culture's name as DeviceCulture.
                Assert.Contains("Analytics: Game_Start DeviceCulture=" + CultureInfo.CurrentCulture.Name, events);
                Assert.Contains("Analytics: Level_One_Started", events);
                Assert.Contains("Analytics: Level_One_ColoniesLost", events);
                Assert.Equal(GameOverReasonEnum.DESTROYED, Get<GameOverReasonEnum>(game.Display(), "_reason"));
            });
        }

        [Fact]
        public void JapaneseUsesItsFontsAndSplitsTheStoryByCharacters()
        {
            Run(game =>
            {
                var culture = CultureInfo.CurrentCulture;
                // A Japanese TranslationManager is installed before the intro screen is built.
                // lines[1] and lines[2] must be the first two 30-character slices of the first
                // story line, so the split counts characters and ignores spaces, and the screen
                // must load the ja-jp menu font.
                TranslationManager.CurrentInstance = new TranslationManager(new CultureInfo("ja-JP"));
                try
                {
                    var intro = new LevelOneIntroScreen(new Rectangle(0, 0, 1920, 1080), game.Content, new ScriptedController());
                    var lines = Get<List<string>>(intro, "_scrollingtext");
                    var story = TranslationManager.CurrentInstance.Translate("LevelOneIntroLine1");
                    Assert.Equal(story.Substring(0, 30), lines[1]);
                    Assert.Equal(story.Substring(30, 30), lines[2]);
                    Assert.Same(game.Content.Load<SpriteFont>("Fonts/FontMenu.ja-jp"), Get<SpriteFont>(intro, "_font"));
                }
                finally
                {
                    // The culture is restored and the Japanese instance is dropped in finally, so
                    // a failing assertion cannot leave them to later tests on the shared game.
                    CultureInfo.CurrentCulture = culture;
                    TranslationManager.CurrentInstance = null;
                }
            });
        }

        [Fact]
        public void MusicPlaysThroughTheAudioManagerAndCanBeSwitchedOff()
        {
            Run(game =>
            {
                // The audio manager comes from GameHost, and showing the gamepad menu starts
                // music. While music is disabled, a new GameOverScreen leaves the player stopped.
                // Enabling music then plays that screen's GameOver song, so the song requested
                // while disabled is kept.
                var audio = (AudioManagerBase)AudioManager.CurrentInstance;
                Call(game, "ShowGamePadSelectMenu");
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                audio.UserDisabledMusic();
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                new GameOverScreen(new Rectangle(0, 0, 1920, 1080), game.Content, new ScriptedController(), GameOverReasonEnum.DIED, 0);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);

                audio.UserEnableMusic();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.Same(game.Content.Load<Song>("Music/GameOver"), audio._nowplaying);

                // Backgrounding stops playback and foregrounding resumes it. Program.Main ties
                // these calls to the game's Deactivated and Activated events.
                audio.SendToBackground();
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                audio.BringToForeground();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            });
        }

        [Fact]
        public void CanvasIsDrawnToTheScreenWithTouchControlsOnTop()
        {
            Run(game =>
            {
                // Touch (-2) is chosen and its GAMEPAD mode is set. One Draw is then read back
                // from the back buffer.
                Call(game, "ShowGamePadSelectMenu");
                var menu = (GamePadSelectMenu)game.Display();
                Raise(menu, "GamePadSelected", -2);
                var touch = Get<TouchScreenVirtualController>(game, "_currentcontroller");
                touch.SetMode(VirtualControllerType.GAMEPAD);
                Call(game, "Draw", new GameTime());

                var width = game.GraphicsDevice.PresentationParameters.BackBufferWidth;
                var height = game.GraphicsDevice.PresentationParameters.BackBufferHeight;
                var screen = new Color[width * height];
                game.GraphicsDevice.GetBackBufferData(screen);
                // screen[10 * width + 10] is row 10, column 10, and it must be exactly Color(20,
                // 30, 80). The pixel 10 in from the bottom-right corner must differ from it, which
                // is how the test finds something drawn over the canvas there.
                var background = screen[10 * width + 10];
                Assert.Equal(new Color(20, 30, 80), background);
                Assert.NotEqual(background, screen[(height - 10) * width + width - 10]);
            });
        }

        [Fact]
        public void TouchSwitchesBetweenTapModeInMenusAndThePadInLevels()
        {
            Run(game =>
            {
                // Right after touch is picked, its active device is the tap controller.
                Call(game, "ShowGamePadSelectMenu");
                Raise(game.Display(), "GamePadSelected", -2);
                var touch = Get<TouchScreenVirtualController>(game, "_currentcontroller");
                Assert.IsType<TouchScreenTapController>(Get<IControllerDevice>(touch, "_activedevice"));

                // Starting level one switches the touch controller to its gamepad device. With
                // touch in use, the first start opens in INTRODUCTION and a restart in
                // LOADING_NEXT_ROUND.
                Call(game, "StartLevelOne");
                var level = (LevelOne)game.Display();
                Assert.IsType<TouchScreenGamePadController>(Get<IControllerDevice>(touch, "_activedevice"));
                Assert.Equal("INTRODUCTION", State(level));

                Call(game, "StartLevelOne");
                level = (LevelOne)game.Display();
                Assert.Equal("LOADING_NEXT_ROUND", State(level));
                game.Step(5001);
                // Deactivating during play switches the touch controller back to its tap device.
                Call(game, "OnDeactivated", game, EventArgs.Empty);
                Assert.IsType<TouchScreenTapController>(Get<IControllerDevice>(touch, "_activedevice"));
            });
        }
    }
}
