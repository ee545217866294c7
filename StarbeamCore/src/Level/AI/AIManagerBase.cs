/*
 * Loads enemy sounds and sprite maps once and spawns enemies from them into a list of active
 * objects owned by the caller. Each new enemy shares the caller's buildings and projectile
 * manager. Subclasses decide when and what to spawn by overriding Initialise and Update; the base
 * Update only counts down a spawn delay in milliseconds. All random choices come from one
 * generator seeded by the caller, so the same seed and the same sequence of calls give the same
 * spawns.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Enums;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI.Enemies;
using StarbeamCore.Sprite;

namespace StarbeamCore.Level.AI;

public class AIManagerBase
{
    /// <summary>
    /// The base getter always returns true and its setter discards the value; AIManager_Continuous
    /// overrides it with a stored flag.
    /// </summary>
    public virtual bool AllowSpawning
    {
        get => true;
        set
        {
        }
    }

    private SoundEffect _sound_saucerfire;
    private SoundEffect _sound_shieldhit;

    private SoundEffect _sound_laser;

    private IAnimatedSpriteMap _sprite_scout;

    private IAnimatedSpriteMap _sprite_saucer;

    private IAnimatedSpriteMap _sprite_mine;

    private IAnimatedSpriteMap _sprite_bomber;

    private IAnimatedSpriteMap _sprite_bomber_laser;

    private IAnimatedSpriteMap _sprite_cloaking;

    private IAnimatedSpriteMap _shieldanimation;

    /// <summary>
    /// Held by reference, so enemies added here appear in the caller's list, and anything the
    /// caller removes stops counting in ActiveEnemies.
    /// </summary>
    protected List<ICollidable> _activeobjects;

    protected int ActiveEnemies => _activeobjects.Count;

    protected List<Building> _buildings;

    protected ProjectileManager _projectilemanager;

    protected Random _randomiser;

    protected double _mapwidth;

    protected double _groundheight;

    /// <summary>
    /// Milliseconds left before the next spawn is allowed; the base Update reduces it and stops at
    /// zero.
    /// </summary>
    protected int _nextspawn;

    /// <summary>
    /// Picks between the two sets of final constructor arguments in the spawn helpers.
    /// </summary>
    protected bool _usingvirtualcontroller;

    public virtual bool LevelCompleted => false;

    public AIManagerBase(ContentManager content, double mapwidth, double groundheight,
        List<ICollidable> activeobjectslist, List<Building> buildings, ProjectileManager projectilemanager,
        int randomseed, bool playerusingvirtualcontroller)
    {
        _mapwidth = mapwidth;
        _groundheight = groundheight;
        _usingvirtualcontroller = playerusingvirtualcontroller;
        _activeobjects = activeobjectslist;
        _buildings = buildings;
        _projectilemanager = projectilemanager;
        // Each spawn helper draws its values in a fixed order, so reordering Next calls changes
        // the spawns produced for a given seed.
        _randomiser = new Random(randomseed);
        _sound_saucerfire = content.Load<SoundEffect>("Sounds/SaucerFire");
        _sound_shieldhit = content.Load<SoundEffect>("Sounds/AlienHitShield");
        _sound_laser = content.Load<SoundEffect>("Sounds/BomberLaser");
        _sprite_scout = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/Scout"), new Vector2(36f, 34f), 0, 2);
        _sprite_saucer =
            new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/Saucer"), new Vector2(64f, 64f), 0, 2);
        _sprite_bomber = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/Bomber"), new Vector2(198f, 128f), 0,
            2);
        _sprite_bomber_laser = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/AlienLaser"),
            new Vector2(32f, 128f), 0, 2);
        _shieldanimation = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Interface/ShieldAnimation"),
            new Vector2(151f, 151f), 0, 20);
        _sprite_mine =
            new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/MineDropper"), new Vector2(32f, 32f), 0, 2);
        _sprite_cloaking = new AnimatedSpriteMapRToL(content.Load<Texture2D>("Units/CloakingSaucer"),
            new Vector2(128f, 128f), 0, 2);
    }

    public virtual void Initialise(int scouts, int fighters, int bombers, int mines, int cloakers)
    {
    }

    public virtual void Update(double timems)
    {
        if (_nextspawn > 0)
        {
            // Elapsed time is truncated to whole milliseconds, and any overshoot below zero is
            // clamped so later checks see exactly 0.
            _nextspawn -= (int)timems;
            if (_nextspawn < 0)
            {
                _nextspawn = 0;
            }
        }
    }

    protected void CreateNewFighter()
    {
        // Next(n) excludes n, so x lies in 0 to mapwidth - 2 and speed in 100 to 299.
        int x = _randomiser.Next((int)_mapwidth - 1);
        int movespeed = 100 + _randomiser.Next(200);
        // Gives 100 to groundheight - 201; for example, a ground height of 800 yields 100 to 599.
        // A ground height below 300 makes the argument negative, and Next throws.
        int targety = _randomiser.Next((int)_groundheight - 300) + 100;
        // Only 0 or 1 is drawn and cast straight to FacingEnum. The two branches below differ only
        // in their last argument.
        int facing = _randomiser.Next(2);
        if (_usingvirtualcontroller)
        {
            _activeobjects.Add(new FlyingSaucer(_sprite_saucer, _shieldanimation, new Vector2(x, -100f), targety, movespeed,
                (FacingEnum)facing, _projectilemanager, _sound_saucerfire, _sound_shieldhit, 10));
        }
        else
        {
            _activeobjects.Add(new FlyingSaucer(_sprite_saucer, _shieldanimation, new Vector2(x, -100f), targety, movespeed,
                (FacingEnum)facing, _projectilemanager, _sound_saucerfire, _sound_shieldhit, 15));
        }
    }

    protected void CreateNewBomber()
    {
        int x = _randomiser.Next((int)_mapwidth - 1);
        // The range is 100 to groundheight - 401, so the ground height must be at least 500 for
        // Next to accept its argument. Bombers take no facing but do get the buildings list.
        int targety = _randomiser.Next((int)_groundheight - 500) + 100;
        int movespeed = 100 + _randomiser.Next(200);
        _activeobjects.Add(new BomberSaucer(_sprite_bomber, _sprite_bomber_laser, _shieldanimation,
            new Vector2(x, -100f), targety, movespeed, _buildings, _projectilemanager, _sound_laser, _sound_shieldhit));
    }

    protected void CreateNewScout()
    {
        int x = _randomiser.Next((int)_mapwidth - 1);
        int targety = _randomiser.Next((int)_groundheight - 300) + 100;
        // Scout speeds range from 200 to 399, above the fighter range of 100 to 299.
        int movespeed = 200 + _randomiser.Next(200);
        int facing = _randomiser.Next(2);
        if (_usingvirtualcontroller)
        {
            _activeobjects.Add(new ScoutSaucer(_sprite_scout, new Vector2(x, -100f), targety, movespeed, (FacingEnum)facing,
                _projectilemanager, _sound_saucerfire, _sound_shieldhit, 10));
        }
        else
        {
            _activeobjects.Add(new ScoutSaucer(_sprite_scout, new Vector2(x, -100f), targety, movespeed, (FacingEnum)facing,
                _projectilemanager, _sound_saucerfire, _sound_shieldhit, 15));
        }
    }

    protected void CreateNewMine()
    {
        int x = _randomiser.Next((int)_mapwidth - 1);
        // Mines all stop at the same height, half the ground height, and only the speed varies,
        // from 100 to 499.
        int targety = (int)_groundheight / 2;
        int movespeed = 100 + _randomiser.Next(400);
        _randomiser.Next(1);
        if (_usingvirtualcontroller)
        {
            _activeobjects.Add(new AlienMine(_sprite_mine, new Vector2(x, -100f), targety, movespeed, _projectilemanager,
                _sound_saucerfire, _sound_shieldhit, 15));
        }
        else
        {
            _activeobjects.Add(new AlienMine(_sprite_mine, new Vector2(x, -100f), targety, movespeed, _projectilemanager,
                _sound_saucerfire, _sound_shieldhit, 20));
        }
    }

    protected void CreateNewCloakingSaucer()
    {
        int x = _randomiser.Next((int)_mapwidth - 1);
        // Unlike the other helpers, this places the saucer directly at a y of 100 to 599 rather
        // than at -100 with a target height, and the ground height plays no part.
        int y = _randomiser.Next(500) + 100;
        if (_usingvirtualcontroller)
        {
            _activeobjects.Add(new CloakingSaucer(_sprite_cloaking, new Vector2(x, y), _projectilemanager,
                _sound_saucerfire, _sound_shieldhit, 200, 10));
        }
        else
        {
            _activeobjects.Add(new CloakingSaucer(_sprite_cloaking, new Vector2(x, y), _projectilemanager,
                _sound_saucerfire, _sound_shieldhit, 100, 15));
        }
    }
}
