/*
 * Intro screen for level four: scrolls a dash-padded transmission of six translated paragraphs
 * over its own background while the level intro music plays. Unlike the end screen it can be
 * skipped. Once the base input delay has run out, Update polls the controller and raises the
 * completed event on an A or Start press. Content loads in the constructor, so the screen is ready
 * to draw at once.
 */
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class LevelFourIntroScreen : AnimatedVideoBase
    {
        public LevelFourIntroScreen(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller) : base(displaywindow, content, controller)
        {
            LoadContent(content,0);
        }

        public override void Update(double timems)
        {
            base.Update(timems);
            // The controller is not polled during the first 1000 ms, so no press can skip the
            // screen before then.
            if (_controllerinputdelay < 1)
            {
                // Refreshes the controller before ButtonStates is read.
                _inputcontroller.Update(timems);
                if (_inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_A] == ControlDevices.ControllerBase.ButtonState.PRESSED
                    || _inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_START] == ControlDevices.ControllerBase.ButtonState.PRESSED)
                {

                    // The base Update may already have raised the event in this same call when the
                    // scroll ended, so a handler can run twice in one frame.
                    TriggerCompletedEvent();
                }
            }
        }

        public override void LoadContent(ContentManager content, int randomiserseed )
        {
            base.LoadContent(content,randomiserseed);
            _font = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
            
            // Entries are added in scroll order; the blank entries give gaps between paragraphs.
            PadStringLine(_translator.Translate("IncomingTransmission"));
            
            SplitIntoLines(_translator.Translate("LevelFourIntroLine1"));
            _scrollingtext.Add("");

            SplitIntoLines(_translator.Translate("LevelFourIntroLine2"));
            SplitIntoLines(_translator.Translate("LevelFourIntroLine3"));
            SplitIntoLines(_translator.Translate("LevelFourIntroLine4"));
            SplitIntoLines(_translator.Translate("LevelFourIntroLine5"));
            _scrollingtext.Add("");

            SplitIntoLines(_translator.Translate("LevelFourIntroLine6"));
            _scrollingtext.Add("");

            PadStringLine(_translator.Translate("EndTransmission"));


            // Start the Music playing
            Song music= content.Load<Song>("Music/LevelIntroMusic");
          
                // Makes this song the one the audio manager plays.
                AudioManager.AudioManager.CurrentInstance.PlayMusic(music);

            // This screen's background image, drawn behind the text.
            _background = new SpriteBase(content.Load<Texture2D>("AnimationScreens/borealisbackground"));
        }
    }
}
