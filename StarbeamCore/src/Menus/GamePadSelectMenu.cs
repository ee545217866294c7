/*
 * Lets the player pick an input device before play. It shows which devices can be used and reads
 * every gamepad, the keyboard and the touch panel directly. Touch support is read from the touch
 * panel when the screen is built, and keyboard support comes from the isdesktop flag; together
 * they choose one of three layouts in Draw. Once the inherited input delay has run out, Update
 * raises GamePadSelected with the gamepad index, -1 for the keyboard or -2 for touch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Level;
using StarbeamCore.Sprite;

namespace StarbeamCore.Menus
{
    public class GamePadSelectMenu : BaseMenuScreen, IDisplayWindow
    {
        #region Data Members

        private Song _backgroundmusic;
        private bool _supporttouch;
        private bool _supportkeyboard;

        #endregion

        #region Events

        public event GamePadSelectedDelegate GamePadSelected;

        #endregion

        #region Local Initialisations

        public GamePadSelectMenu(Rectangle camerawindow, ContentManager content, bool isdesktop)
            :base(camerawindow, content, null)
        {
            // Touch availability is read only once here, so the layout Draw picks stays fixed for
            // the life of the screen.
            _supporttouch = TouchPanel.GetState().IsConnected;
            _supportkeyboard = isdesktop;

            // Loading here starts the main menu music as soon as the screen is created.
            LoadContent(content, 0);

            _translator = Translation.TranslationManager.CurrentInstance;
		}

		#endregion


		#region Public Member Implementation

		public override void LoadContent(ContentManager content, int randomiserseed)
        {
            base.LoadContent(content, randomiserseed);

            _background = new SpriteBase(content.Load<Texture2D>("MainMenu/Background"));
            _backgroundmusic = content.Load<Song>("Music/MainMenu");

            AudioManager.AudioManager.CurrentInstance.PlayMusic(_backgroundmusic);
        }

        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);

            string menucaption = _translator.Translate("SelectController");
            Vector2 sizedata = _menufont.MeasureString(menucaption);
            // centerx and centery already subtract half the title size, so they mark the title's
            // top-left corner. The device columns below reuse centery but work out their own x.
            int centerx = _camerawindow.Width / 2 - (int)(sizedata.X / 2);
            int centery = _camerawindow.Height / 2 - (int)(sizedata.Y / 2);

            sb.Begin();
            sb.DrawString(_menufont, menucaption, new Vector2(centerx, centery - 50), Color.White);

            // When touch is available, the gamepad goes in the left quarter and touch in the right
            // quarter; on desktop the keyboard also goes in the middle. Labels sit 75 px below the
            // title line and prompts 150 px below it.
            if (_supporttouch)
            {
                menucaption = _translator.Translate("Gamepad");
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 4 - sizedata.X / 2, centery + 75), Color.White);

                menucaption = _translator.Translate(GamepadController.PromptString);
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 4 - sizedata.X / 2, centery + 150), Color.Yellow);

                menucaption = _translator.Translate("Touchscreen");
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width * 3/4 - sizedata.X / 2, centery + 75), Color.White);

                menucaption = _translator.Translate(TouchScreenTapController.PromptString);
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width * 3 / 4 - sizedata.X / 2, centery + 150), Color.Yellow);

                if (_supportkeyboard)
                {
                    menucaption = _translator.Translate("Keyboard");
                    sizedata = _menufont.MeasureString(menucaption);
                    sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 2 - sizedata.X / 2, centery + 75), Color.White);

                    menucaption = _translator.Translate(KeyboardController.PromptString);
                    sizedata = _menufont.MeasureString(menucaption);
                    sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 2 - sizedata.X / 2, centery + 150), Color.Yellow);
                }
            }
            else if (_supportkeyboard)
            {
                // Without touch but on desktop, the keyboard takes the left column and the gamepad
                // the right one.
                menucaption = _translator.Translate("Keyboard");
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 4 - sizedata.X / 2, centery + 75), Color.White);

                menucaption = _translator.Translate(KeyboardController.PromptString);
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 4 - sizedata.X / 2, centery + 150), Color.Yellow);

                menucaption = _translator.Translate("Gamepad");
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width * 3 / 4 - sizedata.X / 2, centery + 75), Color.White);

                menucaption = _translator.Translate(GamepadController.PromptString);
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width * 3 / 4 - sizedata.X / 2, centery + 150), Color.Yellow);
            }
            else  
            {
                // With neither touch nor keyboard, only one centred gamepad prompt is shown.
                menucaption = _translator.Translate(GamepadController.PromptString) + " " + _translator.Translate("tobegin");
                sizedata = _menufont.MeasureString(menucaption);
                sb.DrawString(_menufont, menucaption, new Vector2(_camerawindow.Width / 2 - sizedata.X / 2, centery + 150), Color.Yellow);
            }

            sb.End();
        }


        public override void Update(double timems)
        {
            // Counts down the inherited 1000 ms delay. No controller update is needed because
            // device states are read directly below.
            if (_inputdelay > 0)
            {
                _inputdelay -= (int)timems;
            }

            if (_inputdelay < 1)
            {
                // Checks every gamepad slot and stops at the first connected one that has A or
                // Start held, so if two pads press in the same frame the lower index wins.
                for (int i = 0; i < GamePad.MaximumGamePadCount; i++)
                {
                    GamePadState gs = GamePad.GetState(i);
                    if (gs.IsConnected)
                    {
                        if (gs.IsButtonDown(Buttons.A) || gs.IsButtonDown(Buttons.Start))
                        {
                            GamePadSelected?.Invoke(i);
                            break;
                        }
                    }
                }

                KeyboardState ks = Keyboard.GetState();

                // Enter or S picks the keyboard, reported as index -1.
                if (ks.IsKeyDown(Keys.Enter) | ks.IsKeyDown(Keys.S))
                {
                    GamePadSelected?.Invoke(-1);
                }

                TouchCollection touches = TouchPanel.GetState();
                // Each touch in the Released state raises the event with -2, so the choice is made
                // when a finger lifts, not when it lands.
                foreach (var touch in touches)
                {
                    if (touch.State == TouchLocationState.Released)
                        GamePadSelected?.Invoke(-2);
                }
            }
        }


		#endregion 
    }
}
