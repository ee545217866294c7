/*
 * End-of-game screen that scrolls a closing transmission, the final score, credits and a thank-you
 * line over its own background while the game-finished music plays. The constructor sets the
 * colour, turns off the skip prompt and stores the score before calling LoadContent, because
 * LoadContent reads _finalscore to build the score line. It has no Update override, so it ends
 * only when the base scroll completes.
 */
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.Translation;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class GameCompletedScreen : AnimatedVideoBase
    {
        int _finalscore;

        public GameCompletedScreen(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller, int finalscore) :base(displaywindow, content, controller)
        {
            _fontcolour = Color.Yellow;
            // No skip prompt is drawn, and this class reads no buttons either.
            _allowskip = false;
            _finalscore = finalscore;
            // Content loads here, so the screen is ready to draw at once; a second LoadContent
            // call would append all the text again.
            LoadContent(content, 0);
        }

        public override void LoadContent(ContentManager content, int randomiserseed )
        {
            base.LoadContent(content,randomiserseed);
            
            // The blank strings added between blocks become empty 80 pixel rows in the scroll.
            PadStringLine(_translator.Translate("IncomingTransmission"));
            
            SplitIntoLines(_translator.Translate("GameCompleteLine1"));
            SplitIntoLines(_translator.Translate("GameCompleteLine2"));
            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("GameCompleteLine3"));
            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("GameCompleteLine4"));
            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("GameCompleteLine5"));
            _scrollingtext.Add("");

            PadStringLine(_translator.Translate("EndTransmission"));
            _scrollingtext.Add("");

            // "#######0" prints at least one digit and no group separators, so 0 shows as "0" and
            // 1234567 as "1234567".
            string score = _finalscore.ToString("#######0");
            string scorestring = _translator.Translate("Score") + ": "; 
            _scrollingtext.Add(scorestring + score);
            _scrollingtext.Add("");

            PadStringLine(_translator.Translate("GameCredits"));
            _scrollingtext.Add("");
            // Credit lines are added whole, not wrapped, so their length is not checked against
            // the language's line limit.
            _scrollingtext.Add(_translator.Translate("Programming") + ": Sam Carter");
            _scrollingtext.Add(_translator.Translate("Graphics") + ": Alex Rowan");
            _scrollingtext.Add(_translator.Translate("Concept") + ": Sam Carter");
            _scrollingtext.Add(_translator.Translate("Music") + ": Sam Carter");
            _scrollingtext.Add("");
            _scrollingtext.Add("Copyright Dralevex Ltd 2020");

            _scrollingtext.Add("");
            SplitIntoLines(_translator.Translate("Thankyouforplaying"));

            // Start the Music playing
            Song music = content.Load<Song>("Music/GameFinished");
            // Goes through the platform audio manager, which throws if none has been initialised.
            AudioManager.AudioManager.CurrentInstance.PlayMusic(music);

            // The background is set last; Draw needs it and the font before the first frame.
            _background = new SpriteBase(content.Load<Texture2D>("AnimationScreens/gameoverbackground"));

        }
   }
}
