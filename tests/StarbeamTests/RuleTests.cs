/*
 * Checks single rules of the game's parts directly, mostly without going through StarbeamGame:
 * controller edge states, touch scaling, the high score table, play counting, translation, pause
 * and fail paths, enemy managers, drawing and story screens. Levels, AI managers and screens are
 * built by hand on the shared game's GraphicsDevice and Content and stepped through their own
 * Update with chosen millisecond values. That puts each timer edge a few milliseconds to either
 * side. GameHost's reflection helpers read private state and set private timers to reach an edge
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using StarbeamCore.AnimatedVideoScreens;
using StarbeamCore.Backgrounds;
using StarbeamCore.ControlDevices;
using StarbeamCore.ControlDevices.Helpers;
using StarbeamCore.Highscores;
using StarbeamCore.Level;
using StarbeamCore.Level.AI;
using StarbeamCore.Level.Levels;
using StarbeamCore.Menus;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI;
using StarbeamCore.Objects.AI.Enemies;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Reviews;
using StarbeamCore.Sprite;
using StarbeamCore.Translation;
using Xamarin.Essentials;
using Xunit;
using static StarbeamTests.GameHost;
using Button = StarbeamCore.ControlDevices.ControllerBase.ButtonEnum;
using ButtonState = StarbeamCore.ControlDevices.ControllerBase.ButtonState;

namespace StarbeamTests
{
    /// <summary>
    /// The rules, branches and error paths that the game's features rest on.
    /// </summary>
    public class RuleTests : StorageTest
    {
        /// <summary>
        /// The 1920x1080 game area used for every hand-built level and screen here.
        /// </summary>
        private static readonly Rectangle Canvas = new Rectangle(0, 0, 1920, 1080);

        [Fact]
        public void ControllerButtonIsPressedWhileHeldReleasedForOneUpdateThenNone()
        {
            // Two updates while A is held both read PRESSED. The first update after release reads
            // RELEASED and the next reads NONE, so RELEASED lasts exactly one update.
            var pad = new ScriptedController();
            pad.Hold(Button.BUTTON_A);
            pad.Update(16);
            Assert.Equal(ButtonState.PRESSED, pad.ButtonStates[Button.BUTTON_A]);
            pad.Update(16);
            Assert.Equal(ButtonState.PRESSED, pad.ButtonStates[Button.BUTTON_A]);
            pad.Release(Button.BUTTON_A);
            pad.Update(16);
            Assert.Equal(ButtonState.RELEASED, pad.ButtonStates[Button.BUTTON_A]);
            pad.Update(16);
            Assert.Equal(ButtonState.NONE, pad.ButtonStates[Button.BUTTON_A]);
        }

        [Fact]
        public void TouchConvertorMapsALetterboxedScreenBackToTheCanvas()
        {
            Run(game =>
            {
                // The touch panel size and the convertor are global, so both are restored in
                // finally to keep later tests on the full canvas.
                var (width, height) = (TouchPanel.DisplayWidth, TouchPanel.DisplayHeight);
                try
                {
                    // The game area is at x 240 with scale 0.5. Touch (720, 270) gives (720 - 240)
                    // / 0.5 = 960 and 270 / 0.5 = 540, the canvas centre.
                    TouchConvertor.Initialise(new Rectangle(240, 0, 960, 540), 0.5f);
                    Assert.Equal(new Vector2(960, 540), TouchConvertor.Instance.ConvertTouchToGameWindowSpace(new Vector2(720, 270)));

                    // A touch panel three quarters the display's size scales touches up by 4/3.
                    TouchPanel.DisplayWidth = 1440;
                    TouchPanel.DisplayHeight = 810;
                    TouchConvertor.Initialise(Canvas, 1f);
                    Assert.Equal(new Vector2(960, 540), TouchConvertor.Instance.ConvertTouchToGameWindowSpace(new Vector2(720, 405)));
                }
                finally
                {
                    TouchPanel.DisplayWidth = width;
                    TouchPanel.DisplayHeight = height;
                    TouchConvertor.Initialise(Canvas, 1f);
                }
            });
        }

        [Fact]
        public void HighScoreTableKeepsTenSlotsHighestFirst()
        {
            // A new table in empty storage has ten invalid slots, and a second instance also has
            // ten.
            var table = new HighScoresTable();
            Assert.Equal(10, table.Scores.Length);
            Assert.All(table.Scores, entry => Assert.False(entry.IsValid));
            Assert.Equal(10, new HighScoresTable().Scores.Length);

            // Zero and negative scores return -1. Any other score returns the slot it lands in:
            // 100 goes to 0, 50 to 1, and a second 100 to 0 again. The date check shows the newer
            // 100 sits ahead of the older, equal one.
            Assert.Equal(-1, table.UpdateScoreTable(0));
            Assert.Equal(-1, table.UpdateScoreTable(-5));
            Assert.Equal(0, table.UpdateScoreTable(100));
            Assert.Equal(1, table.UpdateScoreTable(50));
            Assert.Equal(0, table.UpdateScoreTable(100));
            Assert.True(table.Scores[0].AchievementDate >= table.Scores[1].AchievementDate);
            // Scores 200 to 900 bring the count to 11, so 50 drops off the bottom. That leaves 900
            // down to the two 100s, and 60 is now too low to enter.
            for (int score = 200; score < 1000; score += 100)
            {
                table.UpdateScoreTable(score);
            }
            Assert.Equal(10, table.Scores.Length);
            Assert.Equal(new[] { 900, 800, 700, 600, 500, 400, 300, 200, 100, 100 }, table.Scores.Select(s => s.Score));
            Assert.Equal(-1, table.UpdateScoreTable(60));
        }

        [Fact]
        public void PlayCountStartsAtOneRisesAndReadsNonNumbersAsZero()
        {
            // Fresh storage reads zero plays and each IncrementPlaysCount adds one. Two plays are
            // not enough for ShowReview to write anything.
            var reviews = new ReviewsManager();
            Assert.Equal(0, reviews.GetCount);
            reviews.IncrementPlaysCount();
            Assert.Equal(1, reviews.GetCount);
            reviews.IncrementPlaysCount();
            Assert.Equal(2, reviews.GetCount);
            Assert.Equal("", Output(reviews.ShowReview));

            // A stored value that is not a number reads as 0, and reading it writes "0" back into
            // storage.
            SecureStorage.SetAsync("PlayerPlayCount", "many");
            Assert.Equal(0, reviews.GetCount);
            Assert.Equal("0", SecureStorage.GetAsync("PlayerPlayCount").Result);
        }

        [Fact]
        public void TranslationFallsBackToTheKeyAndPicksFontsAndLinesByCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                // With the invariant culture, known keys are translated and unknown keys come back
                // unchanged. The font name gets no suffix, and a line holds 50 characters.
                var translator = new TranslationManager(CultureInfo.InvariantCulture);
                Assert.Equal("Press Enter", translator.Translate("PressEnter"));
                Assert.Equal("NoSuchKey", translator.Translate("NoSuchKey"));
                Assert.Equal("Fonts/Font", translator.GetLanguageFont("Fonts/Font"));
                Assert.Equal(50, translator.MaxCharactersPerLineForLanguage);

                // ChangeLanguage raises OnLanguageChangedEvent with the new culture. Hindi and
                // Japanese both add a lowercase culture suffix to the font name and allow 30
                // characters per line, but only Japanese counts as symbolic.
                CultureInfo changed = null;
                translator.OnLanguageChangedEvent += (c) => changed = c;
                translator.ChangeLanguage(new CultureInfo("hi-IN"));
                Assert.Equal("hi-IN", changed.Name);
                Assert.Equal("Fonts/Font.hi-in", translator.GetLanguageFont("Fonts/Font"));
                Assert.Equal(30, translator.MaxCharactersPerLineForLanguage);
                Assert.False(translator.IsSymbolicLanguage);

                translator.ChangeLanguage(new CultureInfo("ja-JP"));
                Assert.Equal("Fonts/Font.ja-jp", translator.GetLanguageFont("Fonts/Font"));
                Assert.Equal(30, translator.MaxCharactersPerLineForLanguage);
                Assert.True(translator.IsSymbolicLanguage);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Builds level one on the game's device and content, collects each LevelFailedEvent reason
        /// in failures, and runs 5001 ms so the level is playing when the caller takes over.
        /// </summary>
        private static LevelOne LevelOne(Microsoft.Xna.Framework.Game game, IControllerDevice pad, List<GameOverReasonEnum> failures)
        {
            var level = new LevelOne(game.GraphicsDevice, Canvas, pad, game.Content, 1, 0);
            level.LevelFailedEvent += (l, reason) => failures.Add(reason);
            level.Update(5001);
            return level;
        }

        [Fact]
        public void PauseWaitsOutTheInputDelayAndADisconnectedControllerPauses()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                var level = LevelOne(game, pad, new List<GameOverReasonEnum>());
                // START pauses, and while paused IsRunning is false. An A press straight after is
                // ignored, but after 500 ms more the same press resumes the level.
                pad.Press(Button.BUTTON_START, level.Update);
                Assert.Equal("PAUSED", State(level));
                Assert.False(level.IsRunning);
                pad.Press(Button.BUTTON_A, level.Update);
                Assert.Equal("PAUSED", State(level));
                level.Update(500);
                pad.Press(Button.BUTTON_A, level.Update);
                Assert.Equal("PLAYING", State(level));

                // After another 500 ms, a controller that reports itself disconnected pauses the
                // level on the next update without any press.
                level.Update(500);
                pad.Connected = false;
                level.Update(16);
                Assert.Equal("PAUSED", State(level));
            });
        }

        [Fact]
        public void DeadShipFailsTheLevelAfterTheDyingDelayAndLostBuildingsFailItAtOnce()
        {
            Run(game =>
            {
                var failures = new List<GameOverReasonEnum>();
                var level = LevelOne(game, new ScriptedController(), failures);
                // A 1000 hit kills the ship and the level enters DYING. Nothing fails after 16 +
                // 1900 ms, but DIED arrives after 200 ms more, so the delay ends between 1916 and
                // 2116 ms.
                Get<List<ICollidable>>(level, "_playerships")[0].Hit(1000);
                level.Update(16);
                Assert.Equal("DYING", State(level));
                level.Update(1900);
                Assert.Empty(failures);
                level.Update(200);
                Assert.Equal(new[] { GameOverReasonEnum.DIED }, failures);

                failures.Clear();
                // On a fresh level, losing every building fails it with DESTROYED on the very next
                // 16 ms frame, with no delay.
                level = LevelOne(game, new ScriptedController(), failures);
                foreach (var building in Get<List<Building>>(level, "_buildings"))
                {
                    building.Hit(1000);
                }
                level.Update(16);
                Assert.Equal(new[] { GameOverReasonEnum.DESTROYED }, failures);
            });
        }

        [Fact]
        public void DestroyedBuildingOrEnemyCountsItsScoreOnce()
        {
            Run(game =>
            {
                var level = LevelOne(game, new ScriptedController(), new List<GameOverReasonEnum>());
                // A lost building costs 1000 points. A second update must not charge it again, so
                // the score stays at -1000.
                Get<List<Building>>(level, "_buildings")[0].Hit(1000);
                level.Update(16);
                level.Update(16);
                Assert.Equal(-1000, level.Score);

                // Two shots reach the same saucer in one frame.
                var enemies = Get<List<ICollidable>>(level, "_activeobjects");
                // Time passes in 100 ms steps until the first enemy has spawned.
                while (enemies.Count == 0)
                {
                    level.Update(100);
                }
                var projectiles = Get<ProjectileManager>(level, "_projectiles");
                for (int shot = 0; shot < 2; shot++)
                {
                    // Both player shots start at the enemy's centre, so both reach it in the next
                    // 1 ms update. Its ScoreValue must be counted once, leaving ScoreValue - 1000.
                    projectiles.CreateProjectile(enemies[0].CenteredPosition, new Vector2(1, 0), 2000, 2000, 1000, ProjectileType.PLAYER);
                }
                var score = ((SaucerBase)enemies[0]).ScoreValue;
                level.Update(1);
                Assert.Equal(score - 1000, level.Score);
            });
        }

        [Fact]
        public void LevelIsCompletedAfterThreeClearedRounds()
        {
            Run(game =>
            {
                var completed = 0;
                var level = LevelOne(game, new ScriptedController(), new List<GameOverReasonEnum>());
                level.LevelCompletedEvent += (l) => completed++;
                var enemies = Get<List<ICollidable>>(level, "_activeobjects");
                var rounds = new HashSet<int>();
                // Each 100 ms frame records the current round and hits every active enemy for
                // 100000, so a round clears as soon as it spawns. The loop ends at completion or
                // after 1000 frames.
                for (int frame = 0; frame < 1000 && completed == 0; frame++)
                {
                    level.Update(100);
                    rounds.Add(Get<int>(level, "_levelround"));
                    enemies.ForEach(e => e.Hit(100000));
                }
                Assert.Equal(1, completed);
                // Completion fires once, rounds 0 to 3 are each seen, and the level ends in
                // LEVEL_FINISHED.
                Assert.Equal(new[] { 0, 1, 2, 3 }, rounds.OrderBy(r => r));
                Assert.Equal("LEVEL_FINISHED", State(level));
            });
        }

        /// <summary>
        /// Supplies an empty enemy list and a ProjectileManager that uses the level one projectile
        /// sprite, built with the same 5760 and 1016 that the managers below get.
        /// </summary>
        private static (List<ICollidable>, ProjectileManager) Parts(Microsoft.Xna.Framework.Game game)
        {
            var sprite = new SpriteBase(game.Content.Load<Texture2D>("Level1/Projectile"));
            return (new List<ICollidable>(), new ProjectileManager(sprite, 5760, 1016));
        }

        [Fact]
        public void RoundManagerKeepsToItsCapAndCompletesOnlyWhenNothingIsLeft()
        {
            Run(game =>
            {
                var (enemies, projectiles) = Parts(game);
                var ai = new AIManager_Round(game.Content, 5760, 1016, enemies, new List<Building>(), projectiles, 1, false);
                // The round manager yields 14 enemies in all but never has more than 10 active: 60
                // one-second updates leave exactly 10. Once those are cleared, the last 4 arrive
                // within four 16 ms updates. LevelCompleted turns true only when the list is empty
                // and none are left to come.
                ai.Initialise(14, 0, 0, 0, 0);
                for (int frame = 0; frame < 60; frame++)
                {
                    ai.Update(1000);
                    Assert.InRange(enemies.Count, 0, 10);
                }
                Assert.Equal(10, enemies.Count);
                enemies.Clear();
                Assert.False(ai.LevelCompleted);
                for (int frame = 0; frame < 4; frame++)
                {
                    ai.Update(16);
                }
                Assert.Equal(4, enemies.Count);
                Assert.False(ai.LevelCompleted);
                enemies.Clear();
                Assert.True(ai.LevelCompleted);
            });
        }

        [Fact]
        public void ContinuousManagerTopsEachKindBackUpWhileSpawningIsAllowed()
        {
            Run(game =>
            {
                var (enemies, projectiles) = Parts(game);
                var ai = new AIManager_Continuous(game.Content, 5760, 1016, enemies, new List<Building>(), projectiles, 1, false);
                // After three updates there are two each of ScoutSaucer, FlyingSaucer and
                // CloakingSaucer, and LevelCompleted is false.
                ai.Initialise(2, 2, 5, 5, 2);
                ai.Update(16);
                ai.Update(16);
                ai.Update(16);
                Assert.Equal(2, enemies.OfType<ScoutSaucer>().Count());
                Assert.Equal(2, enemies.OfType<FlyingSaucer>().Count());
                Assert.Equal(2, enemies.OfType<CloakingSaucer>().Count());
                Assert.False(ai.LevelCompleted);

                // With spawning off, a removed FlyingSaucer is not replaced. With spawning back
                // on, the next update restores the count to two.
                enemies.Remove(enemies.OfType<FlyingSaucer>().First());
                ai.AllowSpawning = false;
                ai.Update(16);
                Assert.Single(enemies.OfType<FlyingSaucer>());
                ai.AllowSpawning = true;
                ai.Update(16);
                Assert.Equal(2, enemies.OfType<FlyingSaucer>().Count());
            });
        }

        [Fact]
        public void LevelFourCountdownIsStretchedByALostBuilding()
        {
            Run(game =>
            {
                var completed = 0;
                var level = new LevelFour(game.GraphicsDevice, Canvas, new ScriptedController(), game.Content, 1, 0);
                level.LevelCompletedEvent += (l) => completed++;
                level.LevelFailedEvent += (l, reason) => { };
                level.Update(5001);
                // The countdown is set to 1000 ms, and a building is lost in the next 16 ms frame.
                // The timer then reads 1220 to 1230 instead of 984, so a lost building adds
                // roughly 240 ms. That much is still above zero after 1000 ms and below it after
                // 300 ms more.
                Set(level, "_countdowntimer", 1000);
                Get<List<Building>>(level, "_buildings")[0].Hit(1000);
                level.Update(16);
                Assert.InRange(Get<int>(level, "_countdowntimer"), 1220, 1230);
                level.Update(1000);
                Assert.Equal(0, completed);
                level.Update(300);
                Assert.Equal(1, completed);
            });
        }

        /// <summary>
        /// What the drawing leaves on a 200x400 target that starts out clear.
        /// </summary>
        private static Color[] Drawn(GraphicsDevice device, Action<SpriteBatch> draw)
        {
            // The target is cleared to Transparent, so any pixel with alpha 0 was not drawn. The
            // device is set back to the back buffer before the target is read.
            using var target = new RenderTarget2D(device, 200, 400);
            using var sb = new SpriteBatch(device);
            device.SetRenderTarget(target);
            device.Clear(Color.Transparent);
            draw(sb);
            device.SetRenderTarget(null);
            var pixels = new Color[200 * 400];
            target.GetData(pixels);
            return pixels;
        }

        [Fact]
        public void FlippedSpritesAndParticlesAreDrawnWhereTheyArePlaced()
        {
            Run(game =>
            {
                // The 2x1 texture is red on the left and blue on the right. It is drawn flipped at
                // x 0 and rotated and flipped at x 40, each 20x10. Pixels at column 5 and 45 of
                // row 5 must be more blue than red, and column 35, between the two, must stay
                // transparent.
                using var texture = new Texture2D(game.GraphicsDevice, 2, 1);
                texture.SetData(new[] { Color.Red, Color.Blue });
                var pixels = Drawn(game.GraphicsDevice, sb =>
                {
                    new SpriteMap(texture, new Vector2(2, 1), 1).Draw(sb, 0, new Rectangle(0, 0, 20, 10), true);
                    new SpriteMap(texture, new Vector2(2, 1), 1, Vector2.Zero).DrawRotated(sb, 0, new Rectangle(40, 0, 20, 10), 0f, true);
                });
                Assert.True(pixels[5 * 200 + 5].B > pixels[5 * 200 + 5].R);
                Assert.True(pixels[5 * 200 + 45].B > pixels[5 * 200 + 45].R);
                Assert.Equal(Color.Transparent, pixels[5 * 200 + 35]);

                // The share menu's fountain: a new particle is drawn at the spawn point itself.
                var sheet = new SpriteMap(game.Content.Load<Texture2D>("Particles/particles"), new Vector2(64, 64), 1);
                // ParticleAnimation is created by its full type name through reflection, with
                // spawn point (100, 200). After a 1 ms update, the pixel at row 210, column 110
                // must be drawn.
                var fountain = Activator.CreateInstance(typeof(SpriteMap).Assembly.GetType("StarbeamCore.Animations.ParticleAnimation"), sheet, new Vector2(100, 200), 2000, 4000);
                Call(fountain, "Update", 1.0);
                pixels = Drawn(game.GraphicsDevice, sb => Call(fountain, "Draw", sb));
                Assert.NotEqual(0, pixels[210 * 200 + 110].A);
            });
        }

        [Fact]
        public void ParallaxStripScaledBelowItsTextureHeightStillFillsTheLayer()
        {
            Run(game =>
            {
                // A foreground layer the size of the canvas gets the ground tile repeated with 500
                // and 32. Row 510 must be drawn at columns 10 and 1900, so the strip spans the
                // width.
                var layer = new ScrollableBackgroundLayer(game.GraphicsDevice, Canvas, 1920, 1080, ScrollableBackgroundLayerBase.LayerMod.FOREGROUND);
                layer.AddRepeatingSpriteToLayer(game.Content.Load<Texture2D>("Level1/groundtile"), 500, 32);
                var pixels = new Color[1920 * 1080];
                layer.Texture.GetData(pixels);
                Assert.NotEqual(0, pixels[510 * 1920 + 10].A);
                Assert.NotEqual(0, pixels[510 * 1920 + 1900].A);
            });
        }

        [Fact]
        public void StoryScreenCompletesOnceItsTextHasScrolledPast()
        {
            Run(game =>
            {
                var completed = 0;
                var intro = new LevelTwoIntroScreen(Canvas, game.Content, new ScriptedController());
                intro.VideoScreenCompleted += () => completed++;
                // travel runs from 810 (three quarters of 1080) to 270 - TotalTextHeight. At
                // travel × 20 - 100 ms plus one 16 ms frame the screen has not completed. After
                // 200 ms and 16 ms more it has, so it ends within about 100 ms either side of
                // travel × 20.
                var travel = Canvas.Height / 4 * 3 - (Canvas.Height / 4 - intro.TotalTextHeight);
                intro.Update(travel * 20 - 100);
                intro.Update(16);
                Assert.Equal(0, completed);
                intro.Update(200);
                intro.Update(16);
                Assert.Equal(1, completed);
            });
        }

        [Fact]
        public void GameCompletedScreenCannotBeSkipped()
        {
            Run(game =>
            {
                var completed = 0;
                var pad = new ScriptedController();
                var screen = new GameCompletedScreen(Canvas, game.Content, pad, 100);
                screen.VideoScreenCompleted += () => completed++;
                // After 1001 ms, holding A and START through two frames must not complete the
                // screen.
                screen.Update(1001);
                pad.Hold(Button.BUTTON_A);
                pad.Hold(Button.BUTTON_START);
                screen.Update(16);
                screen.Update(16);
                Assert.Equal(0, completed);
            });
        }

        [Fact]
        public void StoryLinesBreakAtSpacesAndDropWordsLongerThanALine()
        {
            Run(game =>
            {
                var screen = new GameCompletedScreen(Canvas, game.Content, new ScriptedController(), 100);
                var lines = Get<List<string>>(screen, "_scrollingtext");
                // The line list is emptied and refilled by SplitIntoLinesWithSpaces. The first
                // line stops at "ten", 48 characters, because adding "eleven" would make 55. The
                // 51-character word is dropped, and "end" joins the second line.
                lines.Clear();
                var words = "one two three four five six seven eight nine ten eleven twelve";
                Call(screen, "SplitIntoLinesWithSpaces", words + " " + new string('x', 51) + " end");
                Assert.Equal(new[] { "one two three four five six seven eight nine ten", "eleven twelve end" }, lines);
            });
        }

        [Fact]
        public void StartMenuStartsOnAOrStartAndQuitsOnMenuOnlyWhenAllowed()
        {
            Run(game =>
            {
                // The menu is built once with quitting allowed and once without. A press straight
                // after building is ignored. After 1000 ms A starts, and after 500 ms more START
                // starts too, giving 2 starts. MENU quits only when quitting is allowed.
                foreach (var allowquit in new[] { true, false })
                {
                    var pad = new ScriptedController();
                    var menu = new StartMenu(Canvas, game.Content, pad, true, allowquit, -1, false);
                    int starts = 0, quits = 0;
                    menu.StartGameEvent += () => starts++;
                    menu.QuitGameEvent += () => quits++;
                    pad.Press(Button.BUTTON_A, menu.Update);
                    Assert.Equal(0, starts);
                    menu.Update(1000);
                    pad.Press(Button.BUTTON_A, menu.Update);
                    menu.Update(500);
                    pad.Press(Button.BUTTON_START, menu.Update);
                    menu.Update(500);
                    pad.Press(Button.BUTTON_MENU, menu.Update);
                    Assert.Equal(2, starts);
                    Assert.Equal(allowquit ? 1 : 0, quits);
                }
            });
        }

        [Fact]
        public void DismissableScreenIsDismissedOncePerPress()
        {
            Run(game =>
            {
                var pad = new ScriptedController();
                var screen = new GameOverScreen(Canvas, game.Content, pad, GameOverReasonEnum.DESTROYED, 10);
                var dismissed = 0;
                screen.ScreenDismissedEvent += () => dismissed++;
                // After a second, START dismisses the screen, and the A press that follows must
                // not dismiss it again.
                screen.Update(1000);
                pad.Press(Button.BUTTON_START, screen.Update);
                pad.Press(Button.BUTTON_A, screen.Update);
                Assert.Equal(1, dismissed);
            });
        }
    }
}
