using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace StarbeamCore.ControlDevices.Helpers
{
    /// <summary>
    /// Instance is null until Initialise is called, and touch controls dereference it on every
    /// update.
    /// </summary>
    public class TouchConvertor
    {
        // Convert touchpad to window position based on redrawscale and displaywindow. eg;
        // Redrawscale gives the scale of the actual game window vs the 1920x1080 size assumed by the touchpad system
        // The game window can vary in size, depending on the aspect ratio of the actual display device

        static TouchConvertor _instance;
        public static TouchConvertor Instance { get { return _instance; } }

        

        public Rectangle DrawWindow { get; set; }
        public float RedrawScale { get; set; }

        public static void Initialise(Rectangle drawwindow, float redrawscale)
        {
            _instance = new TouchConvertor(drawwindow, redrawscale);
        }
        private TouchConvertor(Rectangle drawwindow, float redrawscale)
        {
            DrawWindow = drawwindow;
            RedrawScale = redrawscale;
        }
        
        public Vector2 ConvertTouchToGameWindowSpace(Vector2 touchpos)
        {
            // modify x and y by scale
            Vector2 screenspace = ConvertToScreenSpace(touchpos);
            return ConvertToWindowSpace(screenspace);
        }

        Vector2 ConvertToWindowSpace(Vector2 screenspace)
        {
            // A single factor taken from the width scales both axes to 1920-wide space, so aspect
            // ratio is kept; a window 960 wide maps x=480 to 960.
            float x = 1f / DrawWindow.Width*1920f;
            return new Vector2((screenspace.X-DrawWindow.Left)*x,(screenspace.Y-DrawWindow.Top)*x);
           

        }

        Vector2 ConvertToScreenSpace(Vector2 touchpos)
        {
            // Divided as floats, so for example 2560/1920 gives 1.33 rather than 1.
            float xscale = (float)GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width / TouchPanel.DisplayWidth;
            float yscale = (float)GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height / TouchPanel.DisplayHeight;
            return new Vector2(touchpos.X* xscale, touchpos.Y* yscale);
        }
    }
}
