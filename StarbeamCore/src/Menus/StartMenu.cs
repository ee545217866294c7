using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Highscores;
using StarbeamCore.Sprite;
using StarbeamCore.Translation;
using Xamarin.Essentials;

namespace StarbeamCore.Menus
{
    /// <summary>
    /// Represents the menu with the start-game and exit options.
    /// </summary>
    public class StartMenu : OptionMenuBase
    {
        #region Fields
        /// <summary>
        /// The music to play in the background.
        /// </summary>
        private Song _themesong;

        /// <summary>
        /// Whether the menu should allow to quit the game..
        /// </summary>
        private bool _allowquit;

        /// <summary>
        /// Indice whether the player has the premium pack.
        /// </summary>
        private bool _ispremium;

        /// <summary>
        /// The font used for the build number.
        /// </summary>
        private SpriteFont _buildfont;

        /// <summary>
        /// Defines the currently visible screen.
        /// </summary>
        private CurrentScreen _currentscreen;

        /// <summary>
        /// The background texture shown on the high score page.
        /// </summary>
        private SpriteBase _highscorebackground;

        /// <summary>
        /// Timeout to indicate when to change from the main screen to the high score screen.
        /// </summary>
        private int _changescreentimer;

        /// <summary>
        /// The index of the new high score in the low score table, -1 if none or already saved.
        /// </summary>
        private int newhighscoreindex;

        /// <summary>
        /// Count the milliseconds until the next blink.
        /// </summary>
        private int _countblink;

        /// <summary>
        /// Indicates whether the high score is currently highlighted or not.
        /// </summary>
        private bool _blinked;

        /// <summary>
        /// Font used for the large high score text.
        /// </summary>
        private SpriteFont _largefont;

        /// <summary>
        /// Font used for the second to 5th high score text.
        /// </summary>
        private SpriteFont _mediumfont;
        #endregion Fields

        /// <summary>
        /// An event to indicate that the start box is chosen.
        /// </summary>
        public event MenuActionDelegate StartGameEvent;

        /// <summary>
        /// An event to indicate that the exit menu item is selected.
        /// </summary>
        public event MenuActionDelegate QuitGameEvent;

        #region Properties
        /// <summary>
        /// Gets the background to  display.
        /// </summary>
        public override SpriteBase Background
        {
            get
            {
                // Derived classes that draw the background get the high score image while that
                // page is shown.
                if (_currentscreen == CurrentScreen.HIGH_SCORE)
                {
                    return _highscorebackground;
                }
                else
                {
                    return _background;
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the StarbeamCore.Menus.StartMenu class.
        /// </summary>
        /// <param name="camerawindow">The area covered by the camera.</param>
        /// <param name="content">A content manager to use.</param>
        /// <param name="controller">The current controller device.</param>
        /// <param name="ispremium">Whether the premium pack is available.</param>
        /// <param name="allowquit">Indicator that allows to quit the game from here.</param>
        /// <param name="newhighscoreindex">The index of the new highscore to highlight, -1 for none.</param>
        public StartMenu(Rectangle camerawindow, ContentManager content,
            IControllerDevice controller, bool ispremium, bool allowquit, int newhighscoreindex, bool playmusic = true)
            : base(camerawindow, content, controller, playmusic)
        {
            this._fontoffsety = 100;
            this._allowquit = allowquit;
            this._ispremium = ispremium;
            this._translator = TranslationManager.CurrentInstance;
            // This runs after the quit flag and the translator are set, since it adds the exit
            // option and translates the prompts. The seed passed here is ignored, because the
            // override always passes 0 to the base.
            this.LoadContent(content, 0);
            // Version tracking is started here so the version and build drawn on the main screen
            // are available on every draw.
            VersionTracking.Track();
            // The menu opens on the main screen, because the enum default is MAIN, and stays there
            // for five seconds before the first switch.
            _changescreentimer = 5000;
            this.newhighscoreindex = newhighscoreindex;
        }

        public override void LoadContent(ContentManager content, int randomseed)
        {
            base.LoadContent(content, 0);
            _background = new SpriteBase(content.Load<Texture2D>("MainMenu/Background"));
            _highscorebackground = new SpriteBase(content.Load<Texture2D>("MainMenu/HighScores"));
            _themesong = content.Load<Song>("Music/MainMenu");
            if (_playmusic)
            {
                AudioManager.AudioManager.CurrentInstance.PlayMusic(_themesong);
            }
            // The start prompt must be option 0 and the exit prompt option 1, because ItemSelected
            // maps selections by index.
            _menuoptions.Add(_translator.Translate(_controldevice.InputPromptString) + " " + _translator.Translate("ToStart"));
            // When quitting is not allowed there is only one option, so index 1 cannot be selected
            // from the list.
            if (_allowquit)
            {
                _menuoptions.Add(_translator.Translate(_controldevice.ExitPromptString) + " " + _translator.Translate("ToExit"));
            }
            _buildfont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/Font"));
            _largefont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontLarge"));
            _mediumfont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
        }

        /// <summary>
        /// Update driven by a fixed update timer.
        /// </summary>
        /// <param name="timems">Elapsed milliseconds since last call.</param>
        public override void Update(double timems)
        {
            base.Update(timems);
            // Both timers subtract the frame time and add a fixed period back instead of
            // resetting, so any overshoot carries into the next period. For example, at 4990 ms
            // left a 16 ms frame gives -26, and adding 5000 gives 4974.
            _changescreentimer -= (int)timems;
            // The switch happens only once the timer is below zero, so a timer that lands exactly
            // on 0 waits one more frame.
            if (_changescreentimer < 0)
            {
                // Only one period is added back, so a single very long frame still causes at most
                // one screen change per update.
                _changescreentimer += 5000;
                switch (_currentscreen)
                {
                    case CurrentScreen.MAIN:
                        _currentscreen = CurrentScreen.HIGH_SCORE;
                        break;
                    case CurrentScreen.HIGH_SCORE:
                        _currentscreen = CurrentScreen.MAIN;
                        break;
                }
            }
            // The blink toggles every 200 ms, so the new score takes 400 ms to go through one full
            // highlighted-and-plain cycle.
            _countblink -= (int)timems;
            // The test is below 1 rather than below zero, so a count that reaches exactly 0
            // toggles on that frame.
            if (_countblink < 1)
            {
                _countblink += 200;
                _blinked = !_blinked;
            }
        }

        /// <summary>
        /// Draw the menu.
        /// </summary>
        /// <param name="sb">The sprite batch to use.</param>
        public override void Draw(SpriteBatch sb)
        {
            switch (_currentscreen)
            {
                case CurrentScreen.MAIN:
                    base.Draw(sb);
                    string buildstring = VersionTracking.CurrentVersion + " " + _translator.Translate("build")
                        + " " + VersionTracking.CurrentBuild;
                    var vertext = _translator.Translate("Version:") + " " + buildstring;
                    // The height is measured with the build font the text is drawn with, so it sits
                    // 10 pixels above the bottom.
                    Vector2 buildsize = _buildfont.MeasureString(vertext);
                    sb.Begin();
                    sb.DrawString(_buildfont, vertext,
                        new Vector2(_camerawindow.Left + 10, _camerawindow.Bottom - buildsize.Y - 10),
                        Color.Yellow);
                    sb.End();
                    break;
                case CurrentScreen.HIGH_SCORE:
                    // The high score page draws only the background and its own text, so the menu
                    // options are hidden while it is shown.
                    DrawBackgroundOnly(sb);
                    // The table is created again on every draw, so a score saved elsewhere shows
                    // up on the next frame.
                    HighScoresTable table = new HighScoresTable();
                    sb.Begin();
                    string tabletitle = _translator.Translate("HighScores");
                    Vector2 tabletitlesize = _largefont.MeasureString(tabletitle);
                    sb.DrawString(_largefont, tabletitle, new Vector2(
                        _camerawindow.Center.X - tabletitlesize.X / 2f, 100), Color.White);
                    // Each rank label is centred 200 pixels left of the window centre, and its
                    // score is centred 200 pixels right of it. Rank 1 sits at y 450 in the large
                    // font. Ranks 2 to 5 use the medium font, 75 pixels apart starting at 600.
                    string str = _translator.Translate("1st") + ":";
                    tabletitlesize = _largefont.MeasureString(str);
                    sb.DrawString(_largefont, str, new Vector2(_camerawindow.Center.X -
                        tabletitlesize.X / 2f - 200, 450), Color.Yellow);
                    // An invalid entry shows only its rank label and leaves the score column
                    // blank.
                    if(table.Scores[0].IsValid)
                    {
                        str = table.Scores[0].Score.ToString();
                        tabletitlesize = _largefont.MeasureString(str);
                        sb.DrawString(_largefont, str, new Vector2(_camerawindow.Center.X -
                            tabletitlesize.X / 2f + 200, 450), FindBlinkingScoreColour(0));
                    }
                    str = _translator.Translate("2nd") + ":";
                    tabletitlesize = _mediumfont.MeasureString(str);
                    sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                        tabletitlesize.X / 2f - 200, 600), Color.Yellow);
                    if (table.Scores[1].IsValid)
                    {
                        str = table.Scores[1].Score.ToString();
                        tabletitlesize = _mediumfont.MeasureString(str);
                        sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                            tabletitlesize.X / 2f + 200, 600), FindBlinkingScoreColour(1));
                    }
                    str = _translator.Translate("3rd") + ":";
                    tabletitlesize = _mediumfont.MeasureString(str);
                    sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                        tabletitlesize.X / 2f - 200, 675), Color.Yellow);
                    if (table.Scores[2].IsValid)
                    {
                        str = table.Scores[2].Score.ToString();
                        tabletitlesize = _mediumfont.MeasureString(str);
                        sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                            tabletitlesize.X / 2f + 200, 675), FindBlinkingScoreColour(2));
                    }
                    str = _translator.Translate("4th") + ":";
                    tabletitlesize = _mediumfont.MeasureString(str);
                    sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                        tabletitlesize.X / 2f - 200, 750), Color.Yellow);
                    if (table.Scores[3].IsValid)
                    {
                        str = table.Scores[3].Score.ToString();
                        tabletitlesize = _mediumfont.MeasureString(str);
                        sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                            tabletitlesize.X / 2f + 200, 750), FindBlinkingScoreColour(3));
                    }
                    str = _translator.Translate("5th") + ":";
                    tabletitlesize = _mediumfont.MeasureString(str);
                    sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                        tabletitlesize.X / 2f - 200, 825), Color.Yellow);
                    if (table.Scores[4].IsValid)
                    {
                        str = table.Scores[4].Score.ToString();
                        tabletitlesize = _mediumfont.MeasureString(str);
                        sb.DrawString(_mediumfont, str, new Vector2(_camerawindow.Center.X -
                            tabletitlesize.X / 2f + 200, 825), FindBlinkingScoreColour(4));
                    }
                    sb.End();
                    break;
            }
        }

        /// <summary>
        /// Sets the color of a score which should be marked.
        /// </summary>
        /// <param name="scoreindex">The index of the score.</param>
        private Color FindBlinkingScoreColour(int scoreindex)
        {
            // With the default index of -1, no score matches, so every score stays plain yellow.
            if (scoreindex == newhighscoreindex)
            {
                // The highlighted score alternates between yellow and green on each 200 ms toggle.
                // All other scores stay yellow.
                if(_blinked)
                {
                    return Color.Yellow;
                }
                else
                {
                    return Color.LawnGreen;
                }
            }
            else
            {
                return Color.Yellow;
            }
        }

        /// <summary>
        /// Is called after a menu item was selected.
        /// </summary>
        /// <param name="itemindex">The index of the selected menu item.</param>
        protected override void ItemSelected(int itemindex)
        {
            switch(itemindex)
            {
                case 0:
                    // Nothing happens if no handler is attached.
                    StartGameEvent?.Invoke();
                    break;
                case 1:
                    // This check keeps index 1 from raising the quit event when the exit option is
                    // not allowed.
                    if(_allowquit)
                    {
                        QuitGameEvent?.Invoke();
                    }
                    break;
            }
        }

        private enum CurrentScreen
        {
            MAIN,
            HIGH_SCORE
        }
    }
}
