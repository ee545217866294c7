using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Backgrounds;
using StarbeamCore.Sprite;

namespace StarbeamCore.Backgrounds
{
    /// <summary>
    /// A parallax layer whose repeating strips are drawn once into its texture and kept there.
    /// </summary>
    public class ScrollableBackgroundLayer : ScrollableBackgroundLayerBase,IBackgroundLayer
    {
        
        public ScrollableBackgroundLayer(GraphicsDevice gd, Rectangle drawwindow, int mapwidth, int mapheight, LayerMod layer) : base(gd, drawwindow, mapwidth, mapheight, layer)
        {
            GenerateBuffer();
        }

        // Add a sprite to the layer image
        public void AddRepeatingSpriteToLayer(Texture2D texture, int posy)
        {
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);

          

            // The source width is the texture width, and with LinearWrap a narrower sprite tiles
            // across the whole layer.
            Rectangle worldloc = new Rectangle(0, posy, _dynamictexture.Width, texture.Height);

            // We want the image to repeat across the horizontal axis of the texture.
            _sb.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap);

            _sb.Draw(texture, worldloc, new Rectangle(0, 0, _dynamictexture.Width, texture.Height), Color.White);
           
            _sb.End();

            // Restores the back buffer target; callers drawing afterwards expect it.
            _sb.GraphicsDevice.SetRenderTarget(null);
        }

        public void AddRepeatingSpriteToLayer(Texture2D texture, int posy, int scaleheight)
        {
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);



            // Work out scale for current window.
            float scale = (float)scaleheight / texture.Height;
            // The strip spans the whole layer and its source is widened by the inverse of the
            // height ratio, so the tiles keep their aspect when stretched to scaleheight.
            Rectangle worldloc = new Rectangle(0, posy, _dynamictexture.Width, scaleheight);

            // We want the image to repeat across the horizontal axis of the texture.
            _sb.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap);

            _sb.Draw(texture, worldloc, new Rectangle(0, 0, (int)(_dynamictexture.Width / scale), texture.Height), Color.White);
           

            _sb.End();

            _sb.GraphicsDevice.SetRenderTarget(null);
        }
    }
}
