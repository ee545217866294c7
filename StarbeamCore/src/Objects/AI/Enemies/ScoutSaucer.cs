/*
 * A saucer enemy that adds firing to its base-class movement. It shoots a projectile at the player
 * every 2000 ms while the player is within 2000 units, as measured by GetMinimumRange with the map
 * width.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Sprite;

namespace StarbeamCore.Objects.AI.Enemies
{
	public class ScoutSaucer : SaucerBase 
	{
		#region Data Members

        private int _fireratetime;
		private int _nextfiretime;

		#endregion

		#region Local Initialisations

		public ScoutSaucer(IAnimatedSpriteMap sprite, Vector2 startposition, int targety, int movementspeed, FacingEnum movedirection, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound, int damageperhit)
			: base(sprite, startposition, targety, movementspeed, movedirection, damageperhit, projectilemanager, firesound, hitsound, new Vector2(54, 50), 500, 100, 100)
		{  
			
            _fireratetime = 2000;

			// The first shot can come only after one full interval has passed.
			_nextfiretime = _fireratetime;
        }

		#endregion


		#region Virtual Member Implementations

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
		{
			base.RunAI(timems, mapwidth, player);

			// Process firing mechanism.
			if (_nextfiretime > 0)
			{
				// The timer counts down in whole milliseconds.
				_nextfiretime -= (int)timems;
			}
			else
			{
				double plength = GetMinimumRange(_position.X, player.Position.X, mapwidth);
				
                // If the player is out of range, the timer stays expired, so the saucer fires on
                // the first frame the player comes within 2000.
                if (plength < 2000.0)
				{
					_nextfiretime = _fireratetime;

					Vector2 firedir = GetFireDirectionVector(player.CenteredPosition, mapwidth);
					_projectilemanager.CreateProjectile(CenteredPosition, firedir, 2000, 400, _damageperhit, ProjectileType.ENEMY);
					_firesound.Play();
				}
			}
		}

		#endregion  
	}
}
