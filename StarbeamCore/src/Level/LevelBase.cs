/*
 * Runs one level as a timed state machine. The constructor loads content and starts a 5000 ms
 * countdown to the first round. Update reads pause, resume and quit input, moves between
 * introduction, round loading, play, dying and finish, and while IsRunning is true calls
 * UpdateRunningGame. That method steps the AI manager, player ships, camera, buildings, AI
 * objects, projectiles and explosions in that order and removes dead objects. Draw renders the
 * world plus the overlay for the current state, and outcomes leave through LevelCompletedEvent and
 * LevelFailedEvent.
 */
namespace StarbeamCore.Level
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Media;
  using StarbeamCore.Animations;
  using StarbeamCore.Backgrounds;
  using StarbeamCore.ControlDevices;
  using StarbeamCore.Displays;
  using StarbeamCore.Level.AI;
  using StarbeamCore.Objects;
  using StarbeamCore.Objects.AI;
  using StarbeamCore.Objects.Projectiles;
  using StarbeamCore.Objects.Text;
  using StarbeamCore.Player;
  using StarbeamCore.Sprite;
  using StarbeamCore.Translation;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// Level Classs
  /// </summary>
  public class LevelBase : ILevel
  {
    /// <summary>
    /// Graphics Device for Level
    /// </summary>
    protected GraphicsDevice _graphicsdevice;
    /// <summary>
    /// Background music
    /// </summary>
    protected Song _gamemusic;
    /// <summary>
    /// Panel sprite drawn as the window between rounds by DrawNextRoundWindow.
    /// </summary>
    protected SpriteBase _popupwindow;

    /// <summary>
    /// Font for small displays
    /// </summary>
    protected SpriteFont _informationfont;

    /// <summary>
    /// Font for Big Displays
    /// </summary>
    protected SpriteFont _titlefont;

    /// <summary>
    /// Only to be shown when the level begins
    /// </summary>
    protected SpriteBase _briefingscreen;

    /// <summary>
    /// List of backgrounds
    /// </summary>
    protected List<IBackgroundLayer> _backgrounds = new List<IBackgroundLayer>();

    /// <summary>
    /// Projectile manager
    /// </summary>
    protected ProjectileManager _projectiles;

    /// <summary>
    /// list of animated events
    /// </summary>
    protected List<AnimatedEventObject> _animatedevents;

    /// <summary>
    /// List of active player ships
    /// </summary>
    protected List<ICollidable> _playerships;

    /// <summary>
    /// list of active objects
    /// </summary>
    protected List<ICollidable> _activeobjects = new List<ICollidable>();

    /// <summary>
    /// List of world Objects for drawing
    /// </summary>
    protected List<ITexturedObject> _worldobjects = new List<ITexturedObject>();

    /// <summary>
    /// Buildings on the map; each is updated, drawn and shown on the radar, and the level fails
    /// once none of them is alive.
    /// </summary>
    protected List<Building> _buildings = new List<Building>();

    /// <summary>
    /// World width in map units, shared with the camera helper, radar, player ship, AI and world
    /// object updates.
    /// </summary>
    protected double _mapwidth = 5760;
    /// <summary>
    /// Camera Window
    /// </summary>
    protected Rectangle _camerawindow;

    /// <summary>
    /// Camera Helper for ease of map use
    /// </summary>
    protected MapCameraHelper _camerahelper;

    /// <summary>
    /// Sprite for explosions
    /// </summary>
    protected IAnimatedSpriteMap _explosionsprite;

    /// <summary>
    /// Sound for explosions
    /// </summary>
    protected SoundEffect _explosionsound;

    /// <summary>
    /// AI Manager
    /// </summary>
    protected IAIManager _aimanager;

    /// <summary>
    /// Input device read for pause, resume, quit and start; it is switched to SINGLETOUCH mode
    /// while paused and back to GAMEPAD for play.
    /// </summary>
    protected IControllerDevice _playercontroller;

    /// <summary>
    /// State of the level
    /// </summary>
    protected LevelStateEnum _levelplaystate;   

    /// <summary>
    /// Level play state timer
    /// </summary>
    protected int _levelplaystatetimer;

    /// <summary>
    /// Which round of enemies is displayed
    /// </summary>
    protected int _levelround;

    /// <summary>
    /// Ground line passed to each player ship update together with the map width.
    /// </summary>
    protected int _groundy = 1016;

    /// <summary>
    /// Shield display parts: a background panel, a panel faded by remaining life, and an animation
    /// whose frame comes from the repeat timer, tinted by remaining life in DrawInterface.
    /// </summary>
    protected SpriteBase _shieldpanelsprite;
    protected SpriteBase _shieldbackgroundpanelsprite;
    protected IAnimatedSpriteMap _shieldanimation;
    protected RepeatTimedFrameAnimation _shieldanimationtimer;

    /// <summary>
    /// Radar strip whose rectangle is set in LoadContent; its bottom and right edges also place the
    /// score text.
    /// </summary>
    protected RadarDisplay _radardisplay;

    /// <summary>
    /// Square pause overlay drawn at a third of the window width.
    /// </summary>
    protected SpriteBase _pausemenu;
    /// <summary>
    /// Hackkish way to prevent pause then immdiately quit triggering
    /// </summary>
    protected int _menuinputdelay;

    /// <summary>
    /// Supplies the language fonts and every on-screen word.
    /// </summary>
    protected TranslationManager _translator;
    /// <summary>
    /// Shows score changes as text at world positions.
    /// </summary>
    protected FloatingTextManager _floatingtext;
    /// <summary>
    /// Colour of the score line and of positive score pop-ups.
    /// </summary>
    protected Color _scorestextcolour;

    /// <summary>
    /// Raised when the third round has been cleared, or through InvokeLevelCompleted.
    /// </summary>
    public event LevelEventDelegate LevelCompletedEvent;

    /// <summary>
    /// Raised with QUIT, DIED or DESTROYED; after DIED, Update returns at once.
    /// </summary>
    public event LevelFailedEventDelegate LevelFailedEvent;
    /// <summary>
    /// Starts from the constructor's startingscore and changes only through AddToScore in this
    /// class.
    /// </summary>
    public int Score { get; internal set; }

    /// <summary>
    /// States of the level; IsRunning decides which of them step the simulation.
    /// </summary>
    protected enum LevelStateEnum
    {
      INTRODUCTION,
      PLAYING,
      DYING,
      LOADING_NEXT_ROUND,
      PAUSED,
      LEVEL_FINISHED 
    }

    /// <summary>
    /// Checks to see if the game should be running eg. the level is in a state that requires updating
    /// </summary>
    public bool IsRunning
    {
      get
      {
        // PLAYING falls to the default. The simulation keeps running while dying and while the
        // next round loads, so movement and explosions carry on behind the overlays, and it stops
        // for the introduction, the pause menu and the finished level.
        switch (_levelplaystate)
        {
          case LevelStateEnum.DYING:
            return true;
          
          case LevelStateEnum.INTRODUCTION:
            return false;
          
          case LevelStateEnum.LOADING_NEXT_ROUND:
            return true;

          case LevelStateEnum.PAUSED:
            return false;

          case LevelStateEnum.LEVEL_FINISHED:
            return false;

          default:
            return true;
        }
      }
    }


    /// <summary>
    /// Initial load
    /// </summary>
    /// <param name="graphicsdevice"></param>
    /// <param name="camerawindow"></param>
    public LevelBase(GraphicsDevice graphicsdevice, Rectangle camerawindow, IControllerDevice controller, int randomiserseed, ContentManager content, int startingscore)
    {
      // The translator and controller are stored before LoadContent because it loads fonts through
      // the translator and picks the radar layout from the controller.
      _translator = TranslationManager.CurrentInstance;
      _graphicsdevice = graphicsdevice;
      _camerawindow = camerawindow;
      _playercontroller = controller;
      // LoadContent runs before _camerahelper is built, so an override of it can't use the camera
      // helper yet.
      LoadContent(content, randomiserseed);

      _camerahelper = new MapCameraHelper((int)_mapwidth, camerawindow.Width, camerawindow.Height);
      _playercontroller.SetMode(VirtualControllerType.GAMEPAD);
      // Play starts at the round countdown, not the introduction: after 5000 ms, StartNextRound is
      // called for round 0.
      _levelplaystate = LevelStateEnum.LOADING_NEXT_ROUND;
      _levelplaystatetimer = 5000;
      _levelround = 0;
      this.Score = startingscore;
    }

    /// <summary>
    /// Level LoadContent
    /// </summary>
    public virtual void LoadContent(ContentManager content, int randomiserseed)
    {
      // Each call replaces the world object list, dropping any objects already in it.
      _worldobjects = new List<ITexturedObject>();
      // One explosion sheet of 256x256 frames is shared by every explosion; each
      // AnimatedEventObject gets its own position and size.
      _explosionsprite = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/Explosion"), new Vector2(256, 256), 0, 4);
      _explosionsound = content.Load<SoundEffect>("Sounds/Explosion");
      _animatedevents = new List<AnimatedEventObject>(1000);
      _popupwindow = new SpriteBase(content.Load<Texture2D>("Interface/Panel"));
      // Font names go through GetLanguageFont so each language can load its own font asset.
      _informationfont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/Font"));
      _titlefont = content.Load<SpriteFont>(_translator.GetLanguageFont("Fonts/FontMenu"));
      _shieldpanelsprite = new SpriteBase(content.Load<Texture2D>("Interface/shield"));
      _shieldbackgroundpanelsprite = new SpriteBase(content.Load<Texture2D>("Interface/shieldbackground"));
      _shieldanimation = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Interface/ShieldAnimation"), new Vector2(151, 151), 0, 20);
      // Stepped in UpdateRunningGame; its CurrentFrame picks the shield frame drawn in
      // DrawInterface.
      _shieldanimationtimer = new RepeatTimedFrameAnimation(_shieldanimation.AnimationFrameCount, 50, 0);
      // A virtual controller gets a radar 400 pixels narrower that starts at x 300 instead of 100;
      // on a 1920 wide window that is 1320 wide instead of 1720.
      if (!_playercontroller.IsVirtualController)
      {
        _radardisplay = new RadarDisplay(content, _mapwidth, _camerawindow.Height, new Rectangle(100, 50, _camerawindow.Width - 200, 100));
      }
      else
      {
        _radardisplay = new RadarDisplay(content, _mapwidth, _camerawindow.Height, new Rectangle(300, 50, _camerawindow.Width - 600, 100));
      }

      _pausemenu = new SpriteBase(content.Load<Texture2D>("Interface/PauseMenu"));
      _floatingtext = new FloatingTextManager(content);
    }

    /// <summary>
    /// Level Dispose Method
    /// </summary>
    public void Dispose()
    {
      // Only player ships and active AI objects are disposed here, and _playerships must already
      // be set.
      foreach (Objects.ICollidable collidable in _playerships)
      {
        collidable.Dispose();
      }
      foreach (Objects.ICollidable collidable in _activeobjects)
      {
        collidable.Dispose();
      }
    }

    /// <summary>
    /// Level Draw Method
    /// </summary>
    public virtual void Draw(SpriteBatch sb)
    {
      // LEVEL_FINISHED matches no case, so nothing is drawn once the level is finished; every
      // other state draws the world first and then its own overlay.
      switch (_levelplaystate)
      {
        case LevelStateEnum.INTRODUCTION:
          DrawGame(sb);
          DrawIntroductionScreen(sb);
          break;

        case LevelStateEnum.DYING:
          DrawGame(sb);
          break;

        case LevelStateEnum.LOADING_NEXT_ROUND:
          DrawGame(sb);
          DrawNextRoundWindow(sb);
          break;

        case LevelStateEnum.PAUSED:
          DrawGame(sb);
          DrawPauseMenu(sb);
          break;

        case LevelStateEnum.PLAYING:
          DrawGame(sb);
          break;
      }
    }

    /// <summary>
    /// Draw Game
    /// </summary>
    /// <param name="sb"></param>
    protected virtual void DrawGame(SpriteBatch sb)
    {
      // Drawing order sets the layering: backgrounds at the back, then buildings, world objects,
      // explosions, AI, projectiles and player ships, with radar, shield panel and floating text
      // on top.
      foreach (IBackgroundLayer layer in _backgrounds)
      {
        layer.Draw(sb, _camerahelper);
      }

      foreach (Building b in _buildings)
      {
        b.Draw(sb, _camerahelper);
      }

      foreach (ITexturedObject worldobject in _worldobjects)
      {
        worldobject.Draw(sb, _camerahelper);
      }

      foreach (AnimatedEventObject eventobject in _animatedevents)
      {
        eventobject.Draw(sb, _camerahelper);
      }

      // Every active object must be an AIBase here and an AIIntelligence in UpdateRunningGame, or
      // the casts throw InvalidCastException.
      foreach (Objects.ICollidable obj in _activeobjects)
      {
        ((AIBase)obj).Draw(sb, _camerahelper);
      }

      _projectiles.Draw(sb, _camerahelper);

      // Every player ship entry must be a PlayerShip for the cast.
      foreach (Objects.ICollidable obj in _playerships)
      {
        ((PlayerShip)obj).Draw(sb, _camerahelper);
      }

      DrawRadar(sb);
      DrawInterface(sb);
      _floatingtext.Draw(sb, _camerahelper);
    }

    /// <summary>
    /// Update the level.
    /// </summary>
    /// <param name="timems"></param>
    public virtual void Update(double timems)
    {
      // The controller is updated before anything reads ButtonStates this frame.
      _playercontroller.Update(timems);

      // The world steps before the state checks below, so a state change made later in this call
      // affects the simulation only from the next frame.
      if (IsRunning)
      {
        UpdateRunningGame(timems);
      }

      // Counts down in milliseconds; while it is 1 or more no pause, resume or quit input is read.
      // At 16 ms frames, a 500 ms delay skips about 31 frames.
      if (_menuinputdelay > 0)
      {
        _menuinputdelay -= (int)timems;
      }
      if (_menuinputdelay < 1 )
      {
        if (_levelplaystate == LevelStateEnum.PLAYING)
        {
          // A disconnected controller pauses the game as well as START or MENU; the controller
          // goes to SINGLETOUCH mode for the menu.
          if (!_playercontroller.IsConnected || _playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_START] == ControllerBase.ButtonState.PRESSED || _playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_MENU] == ControllerBase.ButtonState.PRESSED)
          {
            _playercontroller.SetMode(VirtualControllerType.SINGLETOUCH);
            _levelplaystate = LevelStateEnum.PAUSED;
            _menuinputdelay = 500;
          }
        }
        else if (_levelplaystate == LevelStateEnum.PAUSED)
        {
          // START or A resumes and restores GAMEPAD mode; MENU, checked next, reports QUIT.
          if (_playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_START] == ControllerBase.ButtonState.PRESSED || _playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_A] == ControllerBase.ButtonState.PRESSED)
          {
            _playercontroller.SetMode(VirtualControllerType.GAMEPAD);
            _levelplaystate = LevelStateEnum.PLAYING;
            _menuinputdelay = 500;
          }

          if (_playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_MENU] == ControllerBase.ButtonState.PRESSED)
          {
            LevelFailedEvent?.Invoke(this, GameOverReasonEnum.QUIT);
          }
        }
      }

      // Shared countdown for the current state, clamped at zero so the tests below see it as
      // expired; with 10 ms left and a 16 ms frame it becomes 0, not -6.
      if (_levelplaystatetimer > 0)
      {
        _levelplaystatetimer -= (int)timems;
        if (_levelplaystatetimer < 0) _levelplaystatetimer = 0;
      }

      switch (_levelplaystate)
      {
        case LevelStateEnum.DYING:
          if (_levelplaystatetimer < 1)
          {
            // Fires DIED 2000 ms after the player ship was found dead.
            LevelFailedEvent?.Invoke(this, GameOverReasonEnum.DIED);
            return;
          }
          break;
          
        case LevelStateEnum.INTRODUCTION:
          // Waits for both the countdown and an A or START press. This class never sets
          // INTRODUCTION itself, because the constructor starts at LOADING_NEXT_ROUND.
          if (_levelplaystatetimer < 1 && CheckForPositiveInput(timems))
          {
            _playercontroller.SetMode(VirtualControllerType.GAMEPAD);
            _levelplaystate = LevelStateEnum.LOADING_NEXT_ROUND;
            _levelplaystatetimer = 5000;
            _levelround = 0;
          }
          break;

        case LevelStateEnum.LOADING_NEXT_ROUND:
          if (_levelplaystatetimer < 1)
          {
            // Rounds 0, 1 and 2 are played; clearing the third raises _levelround to 3, and the
            // next countdown finishes the level. The base StartNextRound is empty, so any change
            // of state after the countdown has to come from an override.
            if (_levelround < 3)
            {
              StartNextRound();
            }
            else
            {
              _levelplaystate = LevelStateEnum.LEVEL_FINISHED;
              LevelCompletedEvent?.Invoke(this);
            }
          }
          break;
          
        case LevelStateEnum.PLAYING:
          // First() throws on an empty list, so at least one player ship is required while
          // playing; only the first ship decides death.
          if (!_playerships.First().IsAlive)
          {
            _levelplaystate = LevelStateEnum.DYING;
            _levelplaystatetimer = 2000;
            // The explosion is a square as wide as the ship, raised by half of width minus height
            // so it stays centred; a 128x64 ship gets a 128x128 explosion starting 32 units
            // higher.
            Vector2 size = new Vector2(_playerships[0].Size.X);
            Vector2 position = new Vector2(_playerships[0].Position.X, _playerships[0].Position.Y - ((_playerships[0].Size.X - _playerships[0].Size.Y) / 2));
            _animatedevents.Add(new AnimatedEventObject(_explosionsprite, position, size, 200));
            _explosionsound.Play();
          }

          // The level fails as soon as no building is alive, even while the player ship still
          // flies.
          if (_buildings.Where(x => x.IsAlive).Count() == 0)
          {
            LevelFailedEvent(this, GameOverReasonEnum.DESTROYED);
          }

          // The round only moves on when the AI manager reports its round is done, and not when a
          // death in the same frame has already switched the state to DYING.
          if (_levelplaystate == LevelStateEnum.PLAYING && _aimanager.LevelCompleted)
          {
            _levelround++;
            _levelplaystate = LevelStateEnum.LOADING_NEXT_ROUND;
            _levelplaystatetimer = 5000;
          }

          break;
      }
    }

    /// <summary>
    /// Called each frame after the round countdown expires while fewer than three rounds are done;
    /// empty in this class.
    /// </summary>
    protected virtual void StartNextRound()
    {
    }

    /// <summary>
    /// Checks for a keypress a or the start button indicating the player wants to start
    /// </summary>
    /// <param name="timems"></param>
    /// <returns></returns>
    private bool CheckForPositiveInput(double timems)
    {
      // True when A or START is PRESSED this frame; timems is not read.
      if (_playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_A] == ControllerBase.ButtonState.PRESSED ||
        _playercontroller.ButtonStates[ControllerBase.ButtonEnum.BUTTON_START] == ControllerBase.ButtonState.PRESSED)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Update Running Game states
    /// </summary>
    /// <param name="timems"></param>
    protected virtual void UpdateRunningGame(double timems)
    {
      // Checked again so the method does nothing when it is called directly in a state that is not
      // running.
      if (this.IsRunning)
      {
        _floatingtext.Update(timems);
        _radardisplay.Update(timems);
        // The AI manager steps before ships and objects; Update reads its LevelCompleted flag
        // after this method returns.
        _aimanager.Update(timems);

        foreach (Objects.ICollidable shipCollidable in _playerships)
        {
          ((StarbeamCore.Player.PlayerShip)shipCollidable).Update(timems, _mapwidth, _groundy);
        }

        _shieldanimationtimer.Update(timems);
        // The camera follows the first ship's centre X and facing direction after the ship has
        // moved this frame.
        _camerahelper.Update(timems, (int)_playerships[0].CenteredPosition.X, ((PlayerShip)_playerships[0]).FacingDirection);

        foreach (IBackgroundLayer layer in _backgrounds)
        {
          layer.Update(timems);
        }

        foreach(Building building in _buildings)
        {
          building.Update(timems);
          // HasExploded makes a destroyed building score and explode once; without it, every later
          // frame would add its score again.
          if (building.LifeRemaining < 1 && !building.HasExploded)
          {   
            AddToScore(building.ScoreValue, building.CenteredPosition);                
            // Same centring as the player explosion: a square as wide as the building, raised by
            // half of width minus height.
            _animatedevents.Add(new AnimatedEventObject(_explosionsprite, new Vector2(building.Position.X, building.Position.Y - ((building.Size.X - building.Size.Y) / 2)), new Vector2(building.Size.X, building.Size.X), 200 ));
            _explosionsound.Play();
            building.HasExploded = true;
          }
        }
        
        // Each AI object receives the first player ship along with the map width.
        foreach (Objects.ICollidable obj in _activeobjects)
        {
          ((AIIntelligence)obj).Update(timems, _mapwidth, _playerships.First());
        }

        // Projectiles are tested against the ship and object lists and receive this level as
        // ILevel; dead objects are removed after this step, so a kill here is cleaned up in the
        // same frame.
        _projectiles.Update(timems, ref _playerships, ref _activeobjects, this);

        //remove the animations that are done
        for (int i = _animatedevents.Count - 1; i > -1; i--)
        {
          // Walking from the end means RemoveAt only shifts items already visited; explosions
          // added further down first update on the next frame.
          _animatedevents[i].Update(timems);
          if (_animatedevents[i].IsFinished)
          {
            _animatedevents.RemoveAt(i);
          }
        }

        //check dead objects and add an explosion animation
        //does not need sorting as ascent is not important
        for (int i = _activeobjects.Count - 1; i > -1; i--)
        {
          if (_activeobjects[i].IsAlive == false)
          {
            //adds an animated explosion from the list
            _animatedevents.Add(new AnimatedEventObject(_explosionsprite, _activeobjects[i].Position, _activeobjects[i].Size, 200));

            // Sound plays at half volume only when the dying object is under 1500 units from the
            // camera centre: 900 away plays, 2000 away is silent.
            int minrange = (int)_camerahelper.GetMinimumRange(_camerahelper.CameraPositionCentreView, _activeobjects[i].CenteredPosition.X);
            if (minrange < 1500)
            {
              _explosionsound.Play(0.5f, 0, 0);
            }

            // The object is disposed before it leaves the list, so no other code should keep using
            // it.
            _activeobjects[i].Dispose();
            _activeobjects.RemoveAt(i);
          }
        }

        foreach (Objects.ITexturedObject worldobject in _worldobjects)
        {
          // World objects update last and receive the first player ship.
          worldobject.Update(timems, _mapwidth, _playerships[0]);
        }
      }
    }

    /// <summary>
    /// Draw Pause Menu
    /// </summary>
    /// <param name="sb"></param>
    protected virtual void DrawPauseMenu(SpriteBatch sb)
    {
      // A square a third of the window width, centred: for 1920x1080 it is 640x640 at (640, 220).
      int width = _camerawindow.Width/3;
      int height = width;
      int x = _camerawindow.Width / 2 - width / 2;
      int y = _camerawindow.Height / 2 - height / 2;
      _pausemenu.Draw(sb, new Rectangle(x, y, width, height));

      //write some text instructions
      sb.Begin();
      
      // Prompt words come from the controller and are translated, then centred horizontally; this
      // line's top sits half a line above the window centre and the quit line's top half a line
      // below.
      string prompt =  _translator.Translate(_playercontroller.InputPromptString) + " " + _translator.Translate("ToContinue");
      Vector2 textsize = _informationfont.MeasureString(prompt);
      x = _camerawindow.Width / 2 - (int)(textsize.X / 2);
      y = _camerawindow.Height / 2 - (int)(textsize.Y / 2);
      sb.DrawString(_informationfont, prompt, new Vector2(x,y), Color.Yellow);

      prompt =  _translator.Translate(_playercontroller.ExitPromptString) + " " + _translator.Translate("ToQuit");
      textsize = _informationfont.MeasureString(prompt);
      x = _camerawindow.Width / 2 - (int)(textsize.X / 2);
      y = _camerawindow.Height / 2 + (int)(textsize.Y / 2);
      sb.DrawString(_informationfont, prompt, new Vector2(x,y), Color.Red);

      sb.End();
    }

    protected virtual void DrawNextRoundWindow(SpriteBatch sb)
    {
      int width = _camerawindow.Width / 3;
      // Half as tall as wide: for 1920x1080 a 640x320 panel at (640, 380).
      int height = width / 2;
      int x = _camerawindow.Width / 2 - width / 2;
      int y = _camerawindow.Height / 2 - height / 2;
      _popupwindow.Draw(sb, new Rectangle(x, y, width, height));
    }

    /// <summary>
    /// Draws a shield display
    /// </summary>
    /// <param name="sb"></param>
    protected void DrawInterface(SpriteBatch sb)
    {
      // The shield panel is 256x256, placed 300 pixels in from the bottom-right corner, or 20 from
      // the top and right edges with a virtual controller.
      int x = _camerawindow.Width - 300;
      int y = _camerawindow.Height - 300;

      if (_playercontroller.IsVirtualController)
      {
        y = 20;
        x = _camerawindow.Width - 276;
      }

      _shieldbackgroundpanelsprite.Draw(sb, new Rectangle(x, y, 256, 256));
      // RemainingLife is read as a percentage; 0.01 times it gives the panel opacity, so 100 is
      // fully opaque.
      _shieldpanelsprite.DrawWithTransparency(sb, new Rectangle(x, y, 256, 256), 0.01f * ((PlayerShip)_playerships[0]).RemainingLife);

      // Blue and green fall with life while red stays full, so the tint goes from white at 100 to
      // red at 0; 50 gives 127 after truncating 127.5.
      byte intensity = (byte)(2.55f * ((PlayerShip)_playerships[0]).RemainingLife);
      Color c = Color.White;
      c.B = intensity;
      c.G = intensity;

      _shieldanimation.Draw(sb, 0, _shieldanimationtimer.CurrentFrame, new Rectangle(x, y, 256, 256), c, false);

      // Moves to the panel centre so the text below is centred on it.
      x += 128;
      y += 128;

      Vector2 textsize = _titlefont.MeasureString(_translator.Translate("Shields"));
      sb.Begin();
      sb.DrawString(_titlefont, _translator.Translate("Shields"), new Vector2(x - (textsize.X / 2), y - (textsize.Y / 2)), Color.Black);

      string prompt = ((PlayerShip)_playerships[0]).RemainingLife.ToString()+"%";
      textsize = _titlefont.MeasureString(prompt);
      // The percentage sits 64 pixels below the Shields label.
      sb.DrawString(_titlefont, prompt, new Vector2(x - (textsize.X / 2), y + 64 - (textsize.Y / 2)), Color.Black);

      // The score is right-aligned to the radar's right edge and vertically centred 50 pixels
      // below its bottom.
      y = _radardisplay.PositionRectangle.Bottom +50;
      x = _radardisplay.PositionRectangle.Right;
      // The format always prints at least one digit, so 0 shows as 0 and 1234 as 1234.
      string score = Score.ToString("#######0");
      prompt = _translator.Translate("Score") + ": ";
      textsize = _informationfont.MeasureString(prompt + score);
      sb.DrawString(_informationfont, prompt + score, new Vector2(x - textsize.X, y - (textsize.Y/2)), _scorestextcolour);

      sb.End();
    }

    /// <summary>
    /// Draw Radar
    /// </summary>
    /// <param name="sb"></param>
    protected void DrawRadar(SpriteBatch sb)
    {
      // The radar receives the camera, the first player ship, the buildings and the AI objects.
      _radardisplay.Draw(sb, _camerahelper, (StarbeamCore.Player.PlayerShip)_playerships[0], _buildings, _activeobjects);
    }

    /// <summary>
    /// Invokes the LevelCompletedEvent
    /// </summary>
    protected void InvokeLevelCompleted()
    {
      // The null check skips raising the event when no handler is attached.
      if (LevelCompletedEvent != null)
      {
        LevelCompletedEvent(this);
      }
    }

    /// <summary>
    /// Backgrounding eg. backing out of the game.
    /// </summary>
    public virtual void OnBackgrounding()
    {
      // Only a game in play is paused; other states are left as they are, and no input delay is
      // set.
      if (_levelplaystate == LevelStateEnum.PLAYING)
      {
        _playercontroller.SetMode(VirtualControllerType.SINGLETOUCH);
        _levelplaystate = LevelStateEnum.PAUSED;
      }
    }
      
    /// <summary>
    /// Draw the Introduction
    /// </summary>
    /// <param name="sb"></param>
    protected virtual void DrawIntroductionScreen(SpriteBatch sb)
    {
      // Without a briefing screen, the introduction shows only the game.
      if (_briefingscreen != null)
      {
        _briefingscreen.Draw(sb, _camerawindow);
      }
    }

    /// <summary>
    /// Splits text into multiple lines
    /// </summary>
    /// <param name="text"></param>
    /// <param name="maxlinelength"></param>
    /// <returns></returns>
    protected List<string> SplitIntoLines(string text, int maxlinelength = 30)
    {
      //multiple languages are not allowed to have spaces in between, so split it differently
      if (_translator.IsSymbolicLanguage)
      {
        // Symbolic text uses half the line length, so a maximum of 30 becomes 15 characters.
        return SplitIntoLinesSymbolic(text, (int)(maxlinelength * 0.5));
      }
      else
      {
        return SplitIntoLinesSpaces(text, maxlinelength);
      }

    }


    private List<string> SplitIntoLinesSymbolic(string text, int linemaxlength = 30)
    {
      List<string> lines = new List<string>();
      // Cuts fixed-width chunks with no regard to words: abcdefg at width 3 gives abc, def and g,
      // and empty text gives an empty list.
      for (int i = 0; i < text.Length; i += linemaxlength)
      {
        int linelen = text.Length - i;

        if (linelen > linemaxlength)
        {
          string line = text.Substring(i, linemaxlength);
          lines.Add(line);
        }
        else
        {
          lines.Add(text.Substring(i, linelen));
        }
      }

      return lines;
    }

    private List<string> SplitIntoLinesSpaces(string text, int maxlinelength = 30)
    {
      List<string> lines = new List<string>();

      // Greedy wrap on single spaces. The first word joins the empty line with a leading space
      // that Trim removes, but that space still counts in the length test.
      string[] words = text.Split(new char[] { ' ' });
      string line = "";

      for (int i = 0; i < words.Length; i++)
      {
        if (words[i].Length <= maxlinelength)
        {
          //check to see if the next line if full; an empty line takes the first word whole
          if (line.Length > 0 && line.Length + words[i].Length + 1 > maxlinelength)
          {
            // With a maximum of 10, the words the quick brown build " the quick" (length 10, not
            // over); brown would make 16, so "the quick" is stored and brown starts the next line.
            lines.Add(line.Trim());
            line = words[i];
          }
          else
          {
            line = line + " " + words[i];
          }
        }
      }
      // Stores the last partial line.
      if (line.Length > 0)
      {
        lines.Add(line.Trim());
      }

      return lines;
    }

    /// <summary>
    /// Adds to the score displays a floating text object
    /// </summary>
    /// <param name="points"></param>
    /// <param name="position"></param>
    public void AddToScore(int points, Vector2 position)
    {
      // Score changes whatever the sign; positive amounts appear as floating text in the score
      // colour, and zero or negative amounts in red.
      Score += points;
      
      if (points > 0)
      {
        _floatingtext.AddText(position, points.ToString(), _scorestextcolour);
        return;      
      }

      _floatingtext.AddText(position, points.ToString(), Color.Red);
    }
  }
}
