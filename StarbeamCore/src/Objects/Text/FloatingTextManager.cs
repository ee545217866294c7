/*
 * Shows short-lived text labels that drift upward and fade out over the map. AddText centres each
 * label on the given point using the loaded font. Update ages and moves every label and drops
 * expired ones. Draw maps each label through the camera helper and tints it by its remaining
 * alpha. The font must be loaded before AddText or Draw, which the constructor ensures.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using StarbeamCore.Displays;
using StarbeamCore.Translation;

namespace StarbeamCore.Objects.Text
{
    public class FloatingTextManager
    {
        private List<TextItem> _items;
        private SpriteFont _font;

        private class TextItem
        {
            private Vector2 _position;

            public const int LIFESPAN = 1000;
            private int _remaininglife;

            public Vector2 Position { get { return _position; } }
            public String Text { get; internal set; }

            public Color TextColor { get; internal set; }

            /// <summary>
            /// Maps remaining life to opacity: 1000 ms gives 1.0 and 250 ms gives 0.25. The alpha
            /// reaches zero or below at the end, and the item is then removed.
            /// </summary>
            public float Alpha { get { return 0.001f * _remaininglife; } }

            public TextItem(Vector2 position, string text, Color color)
            {
                _position = position;
                Text = text;
                _remaininglife = LIFESPAN;
                TextColor = color;
            }

            public bool Update(double timems)
            {
                //Update remaining life, return false if item is no longer alive
                _remaininglife -= (int)timems;
                // The label rises 0.1 pixels per millisecond, which is 100 pixels over the full
                // 1000 ms lifespan. Life is reduced by whole milliseconds only, because timems is
                // truncated.
                _position.Y -= (float)(0.1f * timems);
                return _remaininglife > 0;
            }
        }

        public FloatingTextManager(ContentManager content)
        {
            _items = new List<TextItem>(20);
            LoadContent(content);
        }

        public void LoadContent(ContentManager content)
        {
            //Try and load a specific language font, or use fonts/font as a default
            _font = content.Load<SpriteFont>(TranslationManager.CurrentInstance.GetLanguageFont("Fonts/Font"));
        }

        public void AddText(Vector2 position, String text, Color color)
        {
            //Centre position around string width so text appears centered
            Vector2 sz = _font.MeasureString(text);
            
            // Shifts the top-left corner back by half the measured size. For example, a 40x20
            // string added at (100,100) starts at (80,90).
            _items.Add(new TextItem(position - (sz / 2), text, color));
        }

        public void Update(double timems)
        {
            //Iteratre backwards through list so we can remove text items that have expired 
            for (int i = _items.Count - 1; i > -1; i--)
            {
                // Walking backwards means RemoveAt does not shift the items that are still to be
                // visited.
                if (!_items[i].Update(timems))
                {
                    _items.RemoveAt(i);
                }
            }
        }

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            // Opens and closes its own SpriteBatch batch, so callers must not call this inside
            // another Begin/End pair.
            sb.Begin();

            for (int i = 0; i < _items.Count; i++)
            {
                Vector2 sz = _font.MeasureString(_items[i].Text);
                // The camera helper decides whether the label is visible and returns the on-screen
                // X in xpos. Y is drawn unchanged from map coordinates.
                if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_items[i].Position.X, (int)_items[i].Position.Y, 
                    (int)sz.X, (int)sz.Y), out int xpos))
                {
                    //draw the string with it's 
                    sb.DrawString(_font, _items[i].Text, new Vector2( xpos, _items[i].Position.Y)
                        , _items[i].TextColor * _items[i].Alpha);
                }
            }

            sb.End();
        }
    }
}
