/*
 * Scrolls a list of text lines up over a full-window background, fading each line in and out near
 * the edges of a middle band, and raises VideoScreenCompleted once the whole block has passed
 * above that band. Derived screens fill _scrollingtext in LoadContent through PadStringLine,
 * SplitIntoLines or direct adds, and they set _background there. Derived screens may also read
 * _controllerinputdelay to accept a skip press. Update moves the text and counts the delay down,
 * and Draw uses the same _scrollypos and 80 pixel line step, so the two must stay in step.
 * LoadContent has to run before Draw because it loads the font.
 */
using System;
using System.Collections.Generic;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Translation;

namespace StarbeamCore.AnimatedVideoScreens
{
    public class AnimatedVideoBase : IDisplayWindow
    {
        protected SpriteBase _background;
        /// <summary>
        /// Lines in scroll order, each drawn on its own 80 pixel row; an empty string gives a blank
        /// row.
        /// </summary>
        protected List<string> _scrollingtext;
        protected Rectangle _displaywindow;
        /// <summary>
        /// Screen y of the first line; it starts at three quarters of the window height and falls
        /// by _speed pixels per second.
        /// </summary>
        protected float _scrollypos;
        protected int _speed;
        protected SpriteFont _font;
        protected ControlDevices.IControllerDevice _inputcontroller;
        protected Color _fontcolour;
        protected TranslationManager _translator;

        public event VideoScreenCompletedDelegate VideoScreenCompleted;

        public int TotalTextHeight
        {
            get
            {
                // Each line takes 80 pixels, the same step Draw uses, so 12 lines give 960.
                return 0 + (_scrollingtext.Count * 80);
            }
        }

        protected bool _allowskip = true;

        /// <summary>
        /// Milliseconds before the skip prompt appears and derived screens read buttons; Update
        /// counts it down, and it may go below zero.
        /// </summary>
        protected int _controllerinputdelay = 1000;

        public AnimatedVideoBase(Rectangle displaywindow, ContentManager content, ControlDevices.IControllerDevice controller)
        {
            _translator = TranslationManager.CurrentInstance;

            _inputcontroller = controller;

            _displaywindow = displaywindow;

            // Integer division happens first: a height of 720 gives 180 * 3 = 540, the lower edge
            // of the visible band in Draw.
            _scrollypos = (_displaywindow.Height / 4) * 3;
            _speed = 50;

            _scrollingtext = new List<string>();
            _fontcolour = Color.Yellow;
        }

        public virtual void ResetControllerDelay()
        {
            _controllerinputdelay = 1000;
        }

        public virtual void Update(double timems)
        {
            // The last line sits at _scrollypos + (Count - 1) * 80, so once _scrollypos is below
            // the band top minus TotalTextHeight every line is above the band; with height 720 and
            // 10 lines that is 180 - 800 = -620.
            if(_scrollypos<(_displaywindow.Height/4)-TotalTextHeight)
            {
                TriggerCompletedEvent();
            }
            else
            {
                // Speed is in pixels per second: 50 / 1000 * 16 ms moves the text 0.8 pixels.
                _scrollypos -= ((float)_speed/1000) * (float)timems;
            }
            if (_controllerinputdelay > 0)
            {
                _controllerinputdelay -= (int)timems;
            }
        }

        public virtual void Draw(SpriteBatch sb)
        {
            _background.Draw(sb, _displaywindow);

            float y = _scrollypos;
            // Lines are drawn only when strictly between a quarter and three quarters of the
            // window height.
            int minpos = (_displaywindow.Height / 4) ;
            int maxpos = (_displaywindow.Height / 4) * 3;

            sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            foreach (string s in _scrollingtext)
            {
                var measure = _font.MeasureString(s);
                if (y > minpos && y < maxpos)
                {
                    float alpha = 1f;
                    if (y < (minpos + 200))
                    {
                        alpha = ((0.005f) * (y - minpos));
                    }

                    // If both fades apply, which happens when the band is under 400 pixels high,
                    // this one wins because it is assigned last.
                    if(y>(maxpos-200))
                    {
                        alpha = ((0.005f) * (maxpos - y));
                    }
                    // Centred from the measured width; multiplying the colour by alpha scales
                    // every channel, as premultiplied AlphaBlend expects.
                    sb.DrawString(_font, s, new Vector2(_displaywindow.Width / 2 - measure.X / 2, y), _fontcolour * alpha);
                }
                // y advances for every line, drawn or not, so hidden lines keep their slot.
                y += 80;
            }
            sb.End();

            // The prompt shows only after the delay has run out and only on screens that allow
            // skipping; the base class itself reads no buttons.
            if(_controllerinputdelay<1 && _allowskip)
            {
                y = _displaywindow.Height - 100;
                string skipstring = _translator.Translate(_inputcontroller.InputPromptString) + " " + _translator.Translate("To Skip");
                var measureborder = _font.MeasureString(skipstring);
                // A separate batch, begun after the text batch has ended, so the prompt draws over
                // the text.
                sb.Begin(SpriteSortMode.Deferred, null, null, null, null, null);
                sb.DrawString(_font, skipstring, new Vector2(_displaywindow.Width / 2 - measureborder.X / 2, y), Color.Green);
                sb.End();
            }
        }

        public virtual void LoadContent(ContentManager content, int randomiserseed)
        {
            // The font asset name comes from the translator for the current language.
            _font = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
        }

        /// <summary>
        /// Raises VideoScreenCompleted when a handler is attached; with none attached it does
        /// nothing.
        /// </summary>
        protected void TriggerCompletedEvent()
        {
            if(VideoScreenCompleted!=null)
            {
                VideoScreenCompleted();
            }
        }

        /// <summary>
        /// Appends text to _scrollingtext wrapped to MaxCharactersPerLineForLanguage: by characters
        /// for symbolic languages, at spaces otherwise.
        /// </summary>
        protected void SplitIntoLines(string text)
        {
            if(_translator.IsSymbolicLanguage)
            {
                SplitIntoLinesSymbolic(text);
                return;
            }
            SplitIntoLinesWithSpaces(text);
        }

        protected void SplitIntoLinesWithSpaces(string text)
        {
            int c = _translator.MaxCharactersPerLineForLanguage;
            
            string[] split = text.Split(' ');
            string line = "";

            // Greedy wrap: with c = 10, "aaa bbb cccc" builds " aaa bbb" (length 8 with its
            // leading space), then 8 + 5 > 10 stores "aaa bbb" and starts "cccc".
            for (int i = 0; i < split.Length; i++)
            {
                if (split[i].Length <= c)
                {
                    // The +1 counts the joining space; the first line starts with a space that
                    // Trim removes, so a first word of exactly c characters starts no empty line.
                    if (line.Length > 0 && (line.Length + (split[i].Length + 1)) > c)
                    {
                        _scrollingtext.Add(line.Trim());
                        line = split[i];
                    }
                    else
                    {
                        line += " " + split[i];
                    }
                }
            }
            // An empty text still leaves line as " ", so it adds one blank row.
            if (line.Length > 0)
            {
                _scrollingtext.Add(line.Trim());
            }
        }

        /// <summary>
        /// Cuts the text into chunks of exactly c characters with no regard for words; a 25
        /// character text with c = 10 gives 10, 10 and 5.
        /// </summary>
        private void SplitIntoLinesSymbolic(string text)
        {
            int c = _translator.MaxCharactersPerLineForLanguage;
            int start = 0;

            while (start < text.Length)
            {
                var remainingchars = text.Length - start;
                if(remainingchars > c)
                {
                    string s = text.Substring(start, c);
                    _scrollingtext.Add(s);
                }
                else
                {
                   
                    _scrollingtext.Add(text.Substring(start, remainingchars));
                }
                start += c;
            }
        }



        protected void PadStringLine(string text)
        {
            int c = _translator.MaxCharactersPerLineForLanguage;
            // Headings longer than c - 10 are stored as they are, untrimmed and without dashes.
            if (text.Length > (c-10))
            {
                _scrollingtext.Add(text);
                return;
            }
            // With c=40 and a 10 character heading, (40-12)/2 gives 14 dashes per side, 40
            // characters in all.
            int numdashes = ((c -(( text.Trim().Length)+2)) / 2);
            string s = "";
            for (int i = 0; i < numdashes; i++)
            {
                s += "-";
            }
            // An odd leftover is lost in the halving, so with c = 40 a 9 character heading gets 14
            // dashes per side and 39 characters in all.
            _scrollingtext.Add( s + " " + text.Trim() + " " + s);
        }

        /// <summary>
        /// Empty: this screen does nothing when the app goes to the background.
        /// </summary>
        public void OnBackgrounding() { }
    }

}
