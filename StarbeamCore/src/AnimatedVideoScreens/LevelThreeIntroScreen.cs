/*
 * Intro screen for level three: scrolls a transmission of several translated paragraphs over its
 * own background while the level intro music plays. Update lets A or Start skip once the base
 * input delay has run out, by raising the completed event; otherwise the scroll runs to its end.
 * All content loads in the constructor through LoadContent.
 */
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class LevelThreeIntroScreen : AnimatedVideoBase
    {
        public LevelThreeIntroScreen(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller) : base(displaywindow, content, controller)
        {
            // LoadContent appends to _scrollingtext, so it runs once here and should not be called
            // again.
            LoadContent(content,0);
        }

        public override void Update(double timems)
        {
            base.Update(timems);
            // Input counts only once the base delay is at or below zero.
            if (_controllerinputdelay < 1)
            {
                // Updates the controller before its button states are read.
                _inputcontroller.Update(timems);
                if (_inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_A] == ControlDevices.ControllerBase.ButtonState.PRESSED
                    || _inputcontroller.ButtonStates[ControlDevices.ControllerBase.ButtonEnum.BUTTON_START] == ControlDevices.ControllerBase.ButtonState.PRESSED)
                {

                    // Shares the completion event with the end of the scroll.
                    TriggerCompletedEvent();
                }
            }
        }

        public override void LoadContent(ContentManager content, int randomiserseed )
        {
            base.LoadContent(content,randomiserseed);
            _font = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
            
            // Paragraphs are wrapped per language by SplitIntoLines, so the row count and scroll
            // length vary with the language.
            PadStringLine(_translator.Translate("IncomingTransmission"));
            
            SplitIntoLines(_translator.Translate("LevelThreeIntroLine1"));
            _scrollingtext.Add("");

            SplitIntoLines(_translator.Translate("LevelThreeIntroLine2"));
            _scrollingtext.Add("");

            // These two paragraphs run on with no blank row between them.
            SplitIntoLines(_translator.Translate("LevelThreeIntroLine3"));
            SplitIntoLines(_translator.Translate("LevelThreeIntroLine4"));
            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("LevelThreeIntroLine5"));
            SplitIntoLines(_translator.Translate("LevelOneIntroLine3"));
            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("LevelThreeIntroLine7"));
            _scrollingtext.Add("");
            PadStringLine(_translator.Translate("EndTransmission"));


            // Start the Music playing
            Song music= content.Load<Song>("Music/LevelIntroMusic");
          
                // The level intro track plays through the audio manager.
                AudioManager.AudioManager.CurrentInstance.PlayMusic(music);
            
            // This screen's background image, drawn behind the text.
            _background = new SpriteBase(content.Load<Texture2D>("AnimationScreens/heliosbackground"));
        }
    }
}
