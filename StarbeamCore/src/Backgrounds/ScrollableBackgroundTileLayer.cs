/*
 * Background layer whose offscreen buffer is built from horizontal strips; each
 * AddRepeatingSpriteToLayer call draws a texture tiled across the full buffer width at a given y.
 * Draw and Update come from ScrollableBackgroundLayerBase. This class supplies the tile width as
 * LayerWidth and fills the buffer, which the constructor creates through GenerateBuffer before any
 * strip can be added.
 */
namespace StarbeamCore.Backgrounds
{
    using StarbeamCore.Sprite;
    using StarbeamCore.Displays;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Input.Touch;
    using Microsoft.Xna.Framework.Input;

    class ScrollableBackgroundTileLayer: ScrollableBackgroundLayerBase, IBackgroundLayer
    {
        private int TileWidth { get; set; }

        protected override int LayerWidth { get { return TileWidth; } }

        public ScrollableBackgroundTileLayer(GraphicsDevice gd, Rectangle drawwindow, int mapwidth, int mapheight, LayerMod layer, int tilewidth):base(gd, drawwindow, mapwidth, mapheight, layer)
        {
            TileWidth = tilewidth;
            GenerateBuffer();
        }

        public void AddRepeatingSpriteToLayer(Texture2D texture, int posy)
        {
            // Renders into the layer's buffer, then restores the back buffer as the target so
            // later drawing goes to the screen.
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);
            Rectangle r = new Rectangle(0, posy, _dynamictexture.Width, texture.Height);
            // LinearWrap sampling repeats a texture whose source rectangle is wider than the
            // texture, and that is what tiles the strip across the buffer.
            _sb.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap, null, null, null);
            // Unscaled: the source and destination are both the buffer width, so the texture
            // repeats at its own width and keeps its own height.
            _sb.Draw(texture, r, new Rectangle(0, 0, _dynamictexture.Width, texture.Height), Color.White);
            _sb.End();
            _sb.GraphicsDevice.SetRenderTarget(null);
        }

        public void AddRepeatingSpriteToLayer(Texture2D texture, int posy, int scaleheight)
        {
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);
            // Scale keeps the aspect ratio: a 100px high texture scaled to 50 gives scale 0.5, so
            // the source is twice the buffer width wide and the strip still fills the buffer.
            float scale = (float)scaleheight / texture.Height;
            Rectangle r = new Rectangle(0, posy, _dynamictexture.Width, scaleheight);
            _sb.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap, null, null, null);
            _sb.Draw(texture, r, new Rectangle(0, 0, (int)(_dynamictexture.Width / scale), texture.Height), Color.White);
            _sb.End();
            _sb.GraphicsDevice.SetRenderTarget(null);
        }
    }
}
