/*
 * Holds the state every menu screen shares: a camera rectangle, a background sprite, a menu font
 * picked for the current language, a controller and an input delay in milliseconds. Subclasses
 * call LoadContent to get the font, set their own background, and draw on top of it. Update and
 * OnBackgrounding do nothing here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.ControlDevices;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;
using StarbeamCore.Translation;
using AudioManager = StarbeamCore.AudioManager.AudioManager;  

namespace StarbeamCore.Menus
{
	public class BaseMenuScreen : IDisplayWindow
	{
		#region Data Members

		protected Rectangle _camerawindow;
		protected SpriteBase _background;
		protected SpriteFont _menufont;
        protected int _inputdelay;
		protected IControllerDevice _controldevice;
        protected bool _playmusic;
        protected TranslationManager _translator;

		#endregion 

		#region Properties

		public virtual SpriteBase Background
		{ 
			get { return _background; }
		}

		#endregion
		

		public BaseMenuScreen(Rectangle camerawindow, ContentManager content, IControllerDevice controller, bool playmusic = true)
		{
            _playmusic = playmusic;
			_camerawindow = camerawindow;
            // Subclasses count this down by elapsed time and ignore buttons until it drops below
            // 1, so input is ignored for roughly the first second of every screen.
            _inputdelay = 1000;
            _controldevice = controller;
			_translator = TranslationManager.CurrentInstance;
        }


        public virtual void LoadContent(ContentManager content, int randomseed)
		{
			_menufont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
		}

        public virtual void Draw(SpriteBatch sb)
        {
			Background?.Draw(sb, _camerawindow);
		}


		public virtual void Update(double timems)
		{
		}

		public void OnBackgrounding()
		{
		}
    }
}
