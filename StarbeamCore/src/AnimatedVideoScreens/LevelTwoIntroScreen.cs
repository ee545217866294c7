/*
 * Intro screen for level two: scrolls a short transmission of two translated paragraphs between
 * padded headings over its own background, with the level intro music. Update lets A or Start skip
 * once the base input delay has run out. LoadContent starts the music and sets the background
 * before the text is built in InitialiseText.
 */
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class LevelTwoIntroScreen : AnimatedVideoBase
    {
        public LevelTwoIntroScreen(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller) : base(displaywindow, content, controller)
        {
            // Loads everything at construction, so the screen is ready to draw.
            LoadContent(content,0);
        }

        public override void Update(double timems)
        {
            base.Update(timems);
            // Skip presses are read only after the 1000 ms delay.
            if (_controllerinputdelay < 1)
            {
                _inputcontroller.Update(timems);
                if (_inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_A] == ControlDevices.ControllerBase.ButtonState.PRESSED
                    || _inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_START] == ControlDevices.ControllerBase.ButtonState.PRESSED)
                {
                    TriggerCompletedEvent();
                }
            }
        }

        /// <summary>
        /// Builds the scroll text: the two paragraphs sit back to back, then a blank row comes
        /// before the closing heading.
        /// </summary>
        private void InitialiseText()
        {
            PadStringLine(_translator.Translate("IncomingTransmission"));
            SplitIntoLines(_translator.Translate("LevelTwoIntroLine1"));
            SplitIntoLines(_translator.Translate("LevelTwoIntroLine2"));
            _scrollingtext.Add("");
            PadStringLine(_translator.Translate("EndTransmission"));
        }

        public override void LoadContent(ContentManager content, int randomiserseed )
        {
            base.LoadContent(content,randomiserseed);
            _font = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
            // Music and background come before the text here, which is fine because Draw reads the
            // list only after construction.
            Song music= content.Load<Song>("Music/LevelIntroMusic");
            
                AudioManager.AudioManager.CurrentInstance.PlayMusic(music);
            
            _background = new SpriteBase(content.Load<Texture2D>("AnimationScreens/amunbackground"));
            InitialiseText();
        }
    }
}
