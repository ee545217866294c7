/*
 * Intro screen for level one: scrolls a short transmission of three translated paragraphs between
 * padded headings over its own background, with the level intro music. Update lets A or Start skip
 * once the base input delay has run out, by raising the completed event. Otherwise the screen ends
 * when the base scroll finishes.
 */
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class LevelOneIntroScreen : AnimatedVideoBase
    {

        public LevelOneIntroScreen(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller) : base(displaywindow, content,controller)
        {
          
            // Loads text, music and background at construction, so the screen can draw straight
            // away.
            LoadContent(content, 0);
        }



        public override void Update(double timems)
        {
            base.Update(timems);
            // Buttons are ignored until the 1000 ms delay has counted down, the same moment the
            // skip prompt appears.
            if (_controllerinputdelay < 1)
            {
                // The controller's state is refreshed here, before its buttons are checked.
                _inputcontroller.Update(timems);
                if (_inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_A] == ControlDevices.ControllerBase.ButtonState.PRESSED
                    || _inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_START] == ControlDevices.ControllerBase.ButtonState.PRESSED)
                {

                    // Skipping uses the same event as reaching the end of the scroll, so listeners
                    // cannot tell them apart.
                    TriggerCompletedEvent();
                }
            }
        }

        public override void LoadContent(ContentManager content, int randomiserseed )
        {
            base.LoadContent(content,randomiserseed);
            _font = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
            
            // The opening heading is centred between dashes by PadStringLine.
            PadStringLine(_translator.Translate("IncomingTransmission"));
            
            SplitIntoLines(_translator.Translate("LevelOneIntroLine1"));
            _scrollingtext.Add("");


            SplitIntoLines(_translator.Translate("LevelOneIntroLine2"));
            _scrollingtext.Add("");

            // No blank entry follows this paragraph, so the closing heading sits on the very next
            // row.
            SplitIntoLines(_translator.Translate("LevelOneIntroLine3"));

            PadStringLine(_translator.Translate("EndTransmission"));

            // Start the Music playing
            Song music= content.Load<Song>("Music/LevelIntroMusic");

                // Starts the shared level intro track through the audio manager.
                AudioManager.AudioManager.CurrentInstance.PlayMusic(music);
            
            _background = new SpriteBase(content.Load<Texture2D>("AnimationScreens/erisbackground"));
        }
    }
}
