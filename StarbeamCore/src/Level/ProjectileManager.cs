/*
 * Keeps a fixed pool of 250 projectiles that are reused rather than created for each shot.
 * CreateProjectile normalises the direction and fires the first inactive projectile, so a shot is
 * dropped without error when all 250 are active. Update steps only active projectiles, testing
 * ENEMY ones against the player list and every other type against the enemy list. Draw maps each
 * active projectile to the screen through the camera, keeping its Y.
 */
namespace StarbeamCore.Level
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  using StarbeamCore.Displays;
  using StarbeamCore.Objects;
  using StarbeamCore.Objects.Projectiles;
  using StarbeamCore.Sprite;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Projectile Manager
  /// </summary>
  public class ProjectileManager
  {
    /// <summary>
    /// Projectile Texture
    /// </summary>
    private SpriteBase _projectiletexture;

    /// <summary>
    /// List of Projectiles
    /// </summary>
    private List<Projectile> _projectiles;

    /// <summary>
    /// Map width and floor line handed to every projectile update.
    /// </summary>
    private int _mapwidth;
    private int _floory;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="sprite"></param>
    /// <param name="mapwidth"></param>
    public ProjectileManager(SpriteBase sprite, int mapwidth, int floory)
    {
      _projectiletexture = sprite;
      _mapwidth = mapwidth;
      _floory = floory;
      _projectiles = new List<Projectile>(250);

      //creates a 250 projectile capacity
      for (int i = 0; i < 250; i++)
      {
        // Every pooled projectile shares a 16x16 size.
        _projectiles.Add(new Projectile(new Vector2(16,16)));
      }
    }

    /// <summary>
    /// Creates a projectile from one of the spare objects if any are available
    /// </summary>
    /// <param name="position"></param>
    /// <param name="direction"></param>
    /// <param name="type"></param>
    public void CreateProjectile(Vector2 position, Vector2 direction, int range, int speed, int damage, ProjectileType type)
    {
      // The vector's length is discarded; only its heading reaches Fire.
      direction.Normalize();

      for (int i = 0; i < _projectiles.Count; i++)
      {
        if (_projectiles[i].IsActive == false)
        {         
          _projectiles[i].Fire(position, direction, range, speed ,type, damage);
          return;
        }
      }
    }

    /// <summary>
    /// Draws the projectiles
    /// </summary>
    /// <param name="sb"></param>
    /// <param name="camera"></param>
    public void Draw(SpriteBatch sb, MapCameraHelper camera)
    {
      Rectangle rectangle;
      int drawx;
      for (int i = 0; i < _projectiles.Count; i++)
      {
        if (_projectiles[i].IsActive)
        {
          rectangle = new Rectangle((int)_projectiles[i].Position.X, (int)_projectiles[i].Position.Y, (int)_projectiles[i].Size.X, (int)_projectiles[i].Size.Y);
          // Skips the projectile when MapDrawPositionRectangle returns false; drawx gives the
          // screen X and Y is drawn unchanged.
          if (camera.MapDrawPositionRectangle(rectangle, out drawx))
          {             
            _projectiletexture.Draw(sb, new Rectangle(drawx, rectangle.Y, rectangle.Width, rectangle.Height));
          }
        }
      }
    }

    public void Update(double timems, ref List<ICollidable> players, ref List<ICollidable> enemies, ILevel level)
    {
      for (int i = 0; i < _projectiles.Count; i++)
      {
        if (_projectiles[i].IsActive)
        {
          // ENEMY projectiles are checked against players and all others against enemies; both
          // lists are passed by ref to Projectile.Update.
          if (_projectiles[i].DamageType == ProjectileType.ENEMY)
          {
            _projectiles[i].Update(timems, this._mapwidth, this._floory, level, ref players);
          }
          else
          {
            _projectiles[i].Update(timems, this._mapwidth, this._floory, level, ref enemies);
          }
        }
      }
    }

  }
}
