/*
 * Congratulation screen for a new high score or a finished game, with a blinking score, two
 * particle effects and two prompts along the bottom. It reuses the input handling of
 * OptionMenuBase. A or Start arrives as ItemSelected(0) and only dismisses the screen. The menu
 * button arrives as ItemSelected(1), opens the platform share sheet with text based on the display
 * type, then dismisses. The constructor stores the score and display type before calling
 * LoadContent, which needs the translator and the controller's prompt strings.
 */
using StarbeamCore.Animations;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using StarbeamCore.ControlDevices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using Plugin.StoreReview; 
using Xamarin.Essentials;
using StarbeamCore.Translation;

namespace StarbeamCore.Menus
{
    public class ShareMenu : OptionMenuBase
    {

        #region Data Members

        public enum ShareScreenEnum
        {
            HIGHSCORE, 
            COMPLETED
        };

        private SpriteFont _largefont;
        private int _highscore;

        private int _countblink;
        private bool _blinked;

        private ParticleAnimation[] _particlegenerator;
        private ShareScreenEnum _displaytype;

        #endregion

        #region Properties

        /// <summary>
        /// Only the two enum values have a subtitle; any other value gives an empty string.
        /// </summary>
        private string Subtitle
        {
            get
            {
                switch (_displaytype)
                {
                    case ShareScreenEnum.HIGHSCORE: return _translator.Translate("NewHighScore");
                    case ShareScreenEnum.COMPLETED: return _translator.Translate("GameCompletedSubtitle");
                    default: return "";
                }
            }
        }

        public string ShareText
        {
            get
            {
                switch (_displaytype)
                {
                    // For a high score the number sits in quotes between two translated pieces, so
                    // a score of 12500 gives the start text, then '12500', then the end text.
                    case ShareScreenEnum.HIGHSCORE: return _translator.Translate("ShareTextStart") + " '" + _highscore.ToString() + "' " + _translator.Translate("ShareTextEnd");
                    case ShareScreenEnum.COMPLETED: return _translator.Translate("ShareTextCompleted");
                    default: return _translator.Translate("ShareTextStart");
                }
            }
        }

        #endregion


        public ShareMenu(Rectangle camerawindow, ContentManager content, IControllerDevice controller, int highscore, ShareScreenEnum displaytype, bool playmusic = true) 
            : 
            base(camerawindow, content, controller, playmusic)
        {
            _fontoffsety = 100;
            _translator = TranslationManager.CurrentInstance;
            _highscore = highscore;
            _displaytype = displaytype;

            LoadContent(content, 0);
        }


        public override void LoadContent(ContentManager content, int randomseed)
        {
            base.LoadContent(content, 0);

            _background = new SpriteBase(content.Load<Texture2D>("ShareMenu/ShareScores"));

            // The order matters: Draw puts _menuoptions[0], the share prompt, in the left half and
            // _menuoptions[1], the continue prompt, in the right half.
            _menuoptions.Add(_translator.Translate(_controldevice.ExitPromptString) + " " + _translator.Translate("ToShare"));
            _menuoptions.Add(_translator.Translate(_controldevice.InputPromptString) + " " + _translator.Translate("ToContinue"));

            _largefont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontLarge"));

            SpriteMap particleSheet = new SpriteMap(content.Load<Texture2D>("Particles/particles"), new Vector2(64, 64), 1);
            _particlegenerator = new ParticleAnimation[2];
            // The two emitters sit at one quarter and three quarters of the screen width, 100 px
            // from the top. With a width of 1280 that is x = 320 and x = 960.
            int width = _camerawindow.Width/4;
            _particlegenerator[0] = new ParticleAnimation(particleSheet, new Vector2(width, 100), 2000, 4000);
            _particlegenerator[1] = new ParticleAnimation(particleSheet, new Vector2(width*3, 100), 2000, 4000);
        } 


        public override void Update(double timems)
        {
            base.Update(timems);

            // _countblink starts at 0, so the first frame toggles. After that, the score colour
            // switches between green and white about every 200 ms.
            _countblink -= (int)timems;
            if (_countblink < 1)
            {
                _countblink += 200;
                _blinked = !_blinked;
            }

            _particlegenerator[0].Update(timems);
            _particlegenerator[1].Update(timems);
        }


        public override void Draw(SpriteBatch sb)
        {
            DrawBackgroundOnly(sb);

            // Draw big 'Congratulations' caption
            string caption = _translator.Translate("Congratulations");
            Vector2 sizedata = _largefont.MeasureString(caption);

            sb.Begin();
            sb.DrawString(_largefont, caption, new Vector2(_camerawindow.Center.X - sizedata.X / 2, 200), Color.Yellow);

            // Subtitle
            caption = Subtitle;
            sizedata = _menufont.MeasureString(caption);
            sb.DrawString(_menufont, caption, new Vector2(_camerawindow.Center.X - sizedata.X / 2, _camerawindow.Center.Y - sizedata.Y / 2 + 200), Color.Yellow);

            // Draw highscore   
            Color highscorecolor = Color.LawnGreen;
            if (_blinked)
                highscorecolor = Color.White;
            sizedata = _largefont.MeasureString(_highscore.ToString());
            sb.DrawString(_largefont, _highscore.ToString(), new Vector2(_camerawindow.Center.X - sizedata.X / 2, _camerawindow.Center.Y - sizedata.Y / 2), highscorecolor);

            // Draw bottom line options
            int midpoint = _camerawindow.Center.X/2;
            // midpoint is half of Center.X. With Left 0 and width 1280 it is 320, so the first
            // prompt centres at 320 and the second at 640 + 320 = 960, both 100 px above the
            // bottom.
            caption = _menuoptions[0];
            sizedata = _menufont.MeasureString(caption);
            sb.DrawString(_menufont, caption, new Vector2(midpoint - sizedata.X / 2, _camerawindow.Bottom - 100), Color.White);

            caption = _menuoptions[1];
            sizedata = _menufont.MeasureString(caption);
            sb.DrawString(_menufont, caption, new Vector2(_camerawindow.Center.X + midpoint - sizedata.X / 2, _camerawindow.Bottom - 100), Color.Yellow);
            sb.End();

            // The particles are drawn after the batch has ended, so their Draw calls run with the
            // shared SpriteBatch closed.
            _particlegenerator[0].Draw(sb);
            _particlegenerator[1].Draw(sb);
        }


        #region Protected Member Methods

        /// <summary>
        /// Builds a ShareTextRequest from the text, the link and a fixed title, and passes it to
        /// Xamarin.Essentials Share.RequestAsync. Because the method is async void, the caller gets
        /// control back as soon as it reaches the await.
        /// </summary>
        protected virtual async void Share(string text, string url)
        {
            // Create the ShareTextRequest
            var whatToShare = new ShareTextRequest()
            {
                Text = text,
                Uri = url
            };

            // Set the title
            whatToShare.Title = "Starbeam";

            // Invoke the share dialog
            await Xamarin.Essentials.Share.RequestAsync(whatToShare);
        }


        /// <summary>
        /// Index 0 dismisses at once. Index 1 starts the share and then raises ScreenDismissed
        /// without waiting for the share sheet, because Share returns at its await.
        /// </summary>
        protected override void ItemSelected(int itemindex)
        {
            switch (itemindex) 
            {
                case 0:
                    ScreenDismissed?.Invoke(this);
                    break;

                case 1:
                    Share(ShareText, "https://starbeam-games.example/api/StarbeamRedirect/RedirectForPlatform");
                    ScreenDismissed?.Invoke(this);
                    break;
            }
        }

        #endregion



        #region Events

        /// <summary>
        /// Listeners receive the menu itself as the argument.
        /// </summary>
        public delegate void ScreenDismissedDelegate(ShareMenu o);

        public event ScreenDismissedDelegate ScreenDismissed;

        #endregion
    }
}
