/*
 * Draws one texture as a non-scrolling background, scaled to the destination height with its
 * aspect ratio kept. The camera argument is ignored and Update does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Backgrounds
{
    public class BackgroundBase
    {
        protected Texture2D _texture;
        public BackgroundBase(Texture2D backgroundtexture,  Rectangle drawwindow)
        {
            _texture = backgroundtexture;
            DestinationRectangle = drawwindow;
        }

        public int TextureWidth { get { return _texture.Width; } }
        public int TextureHeight { get { return _texture.Height; } }
        public Rectangle DestinationRectangle { get; set; }
        /// <summary>
        /// Defaults to the whole texture; subclasses may override it to draw only a part.
        /// </summary>
        public virtual Rectangle SourceRectangle { get { return new Rectangle(0, 0, TextureWidth, TextureHeight); } }

        public virtual void Update(double timems,int pos)
        {
            
        }
    }

    public class FixedBackground : BackgroundBase,IBackgroundLayer
    {
        public FixedBackground(Texture2D backgroundtexture, Rectangle destinationsize):base(backgroundtexture,destinationsize)
        {

        }
        public void Draw(SpriteBatch sb, Displays.MapCameraHelper camera)
        {

            // Work out scale for current window.
            float scale = (float)DestinationRectangle.Height / TextureHeight;
            // For example, a 1000x500 texture in a 720-high window gives scale 1.44 and width
            // 1440. The rectangle starts at 0,0, not at DestinationRectangle's position.
            int newwidth = (int)(TextureWidth * scale);
            Rectangle newrect = new Rectangle(0, 0, newwidth, DestinationRectangle.Height);


            // Begins and ends its own batch, so the caller must not have sb already begun.
            sb.Begin();
            sb.Draw(_texture, newrect, SourceRectangle, Color.White);
            sb.End();
        }

        public void Update(double timems)
        {
            
        }
    }
}
