/*
 * Shows the game-over background with its music, two captions chosen by why the game ended, the
 * final score and a prompt to continue. The constructor loads content at once, which starts the
 * music. Dismissal comes from the A/Start handling inherited from DismissableScreenBase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Level;
using StarbeamCore.Sprite;

namespace StarbeamCore.Menus
{
    public class GameOverScreen : DismissableScreenBase
    {

        #region Data Members

        private Song _backgroundmusic;
        private GameOverReasonEnum _reason;
        private int _finalscore;

        #endregion



        public GameOverScreen(Rectangle camerawindow, ContentManager content, IControllerDevice controller, GameOverReasonEnum reason, int finalscore)
            : base(camerawindow, content, controller)
        {
            _reason = reason;
            // LoadContent runs before _finalscore is set, which is fine because it only loads
            // assets and starts music. It uses the translator the base constructor already set.
            LoadContent(content, 0);

            _finalscore = finalscore;

            _translator = Translation.TranslationManager.CurrentInstance;
        }

        public override void LoadContent(ContentManager content, int randomiserseed)
        {
            base.LoadContent(content, randomiserseed);

            _background = new SpriteBase(content.Load<Texture2D>("MainMenu/GameOver"));
            _backgroundmusic = content.Load<Song>("Music/GameOver");

            AudioManager.AudioManager.CurrentInstance.PlayMusic(_backgroundmusic);
        }


        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);

            int centerx = _camerawindow.Width / 2;
            // This is integer maths: a height of 720 gives 720 / 3 * 2 = 480, two thirds of the
            // way down, and all four lines are placed relative to it.
            int centery = _camerawindow.Height / 3 * 2;

            string caption = "";
            string caption2 = "";

            // Any reason other than DIED or DESTROYED leaves both captions empty, so only the
            // score and the prompt appear.
            switch (_reason)
            {
                case GameOverReasonEnum.DIED:
                    caption = _translator.Translate("YourShipWasDestroyed");
                    caption2 = _translator.Translate("MankindIsDefeated");
                    break;

                case GameOverReasonEnum.DESTROYED:
                    caption = _translator.Translate("ColoniesHaveBeenDestroyed");
                    caption2 = _translator.Translate("MankindScatters");
                    break;
            }

                // The format prints the score as a plain integer with at least one digit, so a
                // score of zero shows as 0.
                string scorestring = _finalscore.ToString("#######0");
                string scoresub = _translator.Translate("Score") + ": ";


                Vector2 sizedata = _menufont.MeasureString(caption);

            sb.Begin();
            sb.DrawString(_menufont, caption, new Vector2(centerx - sizedata.X / 2, centery - sizedata.Y / 2 - 100), Color.Yellow);

            sizedata = _menufont.MeasureString(caption2);
            // Adding half the height here, where the first caption subtracts it, puts this caption
            // one line below the first, with both raised 100 px. The score sits 100 px below the
            // reference line and the prompt 200 px below it.
            sb.DrawString(_menufont, caption2, new Vector2(centerx - sizedata.X / 2, centery + sizedata.Y / 2 - 100), Color.Yellow);

            sizedata = _menufont.MeasureString(scoresub + scorestring);
            sb.DrawString(_menufont, scoresub + scorestring, new Vector2(centerx - sizedata.X / 2, centery - sizedata.Y / 2 + 100), Color.Green);

            string textString = _translator.Translate(_controldevice.InputPromptString) + " " + _translator.Translate("ToContinue");
            sizedata = _menufont.MeasureString(textString);
            sb.DrawString(_menufont, textString, new Vector2(centerx - sizedata.X / 2, centery - sizedata.Y / 2 + 200), Color.Green);
            sb.End();
        }
    }
}
