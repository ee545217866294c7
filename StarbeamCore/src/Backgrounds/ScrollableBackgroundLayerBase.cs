/*
 * Holds the offscreen texture shared by scrolling background layers and draws a camera-sized
 * window of it with a parallax factor. The LayerMod value picks that factor, which also narrows
 * the texture, so a layer that scrolls at a quarter of the camera's speed needs only a quarter of
 * the map width. Subclasses must call GenerateBuffer in their constructor before they draw into or
 * show the texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Backgrounds
{
    public class ScrollableBackgroundLayerBase
    {
        public enum LayerMod { FOREGROUND,MIDDLE,BACKGROUND}
        protected RenderTarget2D _dynamictexture;
        protected Rectangle _drawwindow;
        protected SpriteBatch _sb;
        protected int _mapwidth;
        protected int _mapheight;
        protected LayerMod _scalemod;

        /// <summary>
        /// Parallax factor: the foreground moves with the camera, the middle layer at half speed
        /// and the background at a quarter.
        /// </summary>
        protected float ScaleMod
        {
            get
            {
                switch(_scalemod)
                {
                    case LayerMod.FOREGROUND:
                        return 1f;
                    case LayerMod.MIDDLE:
                        return 0.5f;
                    case LayerMod.BACKGROUND:
                        return 0.25f;
                    default:
                        return 1f;
                }
            }
        }

        protected virtual int LayerWidth
        {
            get
            {
                // For example, a 4000-wide map on the MIDDLE layer gives a 2000-wide texture.
                return (int)(_mapwidth * ScaleMod);
            }
        }
     
        public ScrollableBackgroundLayerBase(GraphicsDevice gd, Rectangle drawwindow, int mapwidth, int mapheight, LayerMod layer)
        {
            _drawwindow = drawwindow;
            _mapwidth = mapwidth;
            _mapheight = mapheight;
            _scalemod = layer;
            // The layer owns this SpriteBatch and uses it to draw into its render target,
            // separately from the batch the caller passes to Draw.
            _sb = new SpriteBatch(gd);
        }

        public Texture2D Texture { get { return _dynamictexture; } }

        public virtual void Update(double timems)
        {
            
        }

        public virtual void Draw(SpriteBatch sb, Displays.MapCameraHelper camera)
        {
            // The source window starts at the camera position times the factor, so a camera at 800
            // on a BACKGROUND layer reads from x = 200.
            Rectangle cameraposition = new Rectangle((int)(camera.CameraPosition * ScaleMod), 0, camera.WindowWidth, camera.WindowHeight);
            
            // With LinearWrap sampling, a source rectangle that runs past the texture's right edge
            // wraps around to its start.
            sb.Begin(SpriteSortMode.BackToFront, null, SamplerState.LinearWrap);
            sb.Draw(Texture, _drawwindow, cameraposition, Color.White);
            sb.End();
        }

       

        protected void GenerateBuffer()
        {
            // PreserveContents keeps the contents across render target switches, because the layer
            // is drawn only once and reused.
            _dynamictexture = new RenderTarget2D(_sb.GraphicsDevice, LayerWidth, _mapheight, false, SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);

            // Clears the new target to transparent, then restores the back buffer as the device's
            // target.
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);
            _sb.GraphicsDevice.Clear(Color.Transparent);
            _sb.GraphicsDevice.SetRenderTarget(null);

        }

      
    }
}
