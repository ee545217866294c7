/*
 * Base for menus that show a centred vertical list of text options and map buttons to option
 * indices. LoadContent creates an empty _menuoptions list for subclasses to fill after they call
 * it, and Draw lays the list out. Update turns A or Start into ItemSelected(0) and the menu button
 * into ItemSelected(1), which subclasses override.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.AudioManager;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;  

namespace StarbeamCore.Menus
{
    public class OptionMenuBase : BaseMenuScreen
    {
        #region Data Members  

        protected List<string> _menuoptions;
        protected int _fontoffsety;

        #endregion

        #region Local Initialisations

        public OptionMenuBase(Rectangle camerawindow, ContentManager content, IControllerDevice controller, bool playmusic = true)
            : base(camerawindow, content, controller, playmusic)
        {
        }

        #endregion

        public override void Draw(SpriteBatch sb)
        {
            base.Draw(sb);

            // The first option is centred at the middle of the screen plus _fontoffsety, and each
            // later one is 75 px lower. For example, with Top 0, Height 720 and an offset of 100,
            // the options land at y = 460, 535 and 610.
            int y = _camerawindow.Top + _camerawindow.Height / 2 + _fontoffsety;
            int x = _camerawindow.Left + _camerawindow.Width / 2;

            sb.Begin();
            for (int i = 0; i < _menuoptions.Count; i++)
            {
                string menuoption = _menuoptions[i];
                Vector2 sizedata = _menufont.MeasureString(menuoption);

                Color fontcolor = Color.Yellow;

                sb.DrawString(_menufont, menuoption, new Vector2((x - sizedata.X / 2), (y - sizedata.Y / 2)), fontcolor);

                y += 75;
            }
            sb.End();
   
        }


        #region Utility Methods

        /// <summary>
        /// Lets a subclass that lays out its own text draw just the background, without the option
        /// list.
        /// </summary>
        public void DrawBackgroundOnly(SpriteBatch sb)
        {
            base.Draw(sb);
        }

        #endregion


        public override void LoadContent(ContentManager content, int randomseed)
        {
            base.LoadContent(content, randomseed);

            // LoadContent must run before Draw or Update selects anything, because _menuoptions is
            // null until this line.
            _menuoptions = new List<string>();
        }

        public override void Update(double timems)
        {
            base.Update(timems);

            if (_inputdelay > 0)
            {
                _inputdelay -= (int)timems;
            }

            if (_inputdelay < 1)
            {
                _controldevice.Update(timems);
                
                if ((_controldevice.ButtonStates[ControllerBase.ButtonEnum.BUTTON_A] == ControllerBase.ButtonState.PRESSED) ||
                    _controldevice.ButtonStates[ControllerBase.ButtonEnum.BUTTON_START] == ControllerBase.ButtonState.PRESSED)
                {
                    ItemSelected(0);
                    // After each selection a 500 ms delay follows, so a held button does not
                    // select again for half a second.
                    _inputdelay = 500;
                }

                if (_controldevice.ButtonStates[ControllerBase.ButtonEnum.BUTTON_MENU] == ControllerBase.ButtonState.PRESSED)
                {
                    ItemSelected(1);
                    _inputdelay = 500;
                }
            }
            else  // Just do internal updates so the controller doesn't go out of step
            {
                _controldevice.Update(timems);
            }
        }


        /// <summary>
        /// Does nothing by default. Index 0 comes from A or Start and index 1 from the menu button.
        /// </summary>
        protected virtual void ItemSelected(int itemindex)
        {
            
        }
    }

}
