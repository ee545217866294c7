/*
 * Mine saucer that drops straight down to its target height and then stays still. Once the player
 * comes within 1000 units horizontally, it bursts into a ring of 18 projectiles and destroys
 * itself. SaucerBase.RunAI supplies its movement, the ENTERING-to-MOVING switch and the X
 * wrapping.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using StarbeamCore.Enums;
using StarbeamCore.Level;
using StarbeamCore.Objects.Projectiles;
using StarbeamCore.Sprite;

namespace StarbeamCore.Objects.AI.Enemies
{
    public class AlienMine : SaucerBase
    {
        public AlienMine(IAnimatedSpriteMap sprite, Vector2 startposition, int targety, int movementspeed, ProjectileManager projectilemanager, SoundEffect firesound, SoundEffect hitsound, int damageperhit)
            : base(sprite, startposition, targety, movementspeed, FacingEnum.LEFT, damageperhit, projectilemanager, firesound, hitsound, new Vector2(40, 40), 500,100, 200)
        {
        }

        /// <summary>
        /// Straight descent while entering and zero otherwise, so once SaucerBase switches it to
        /// MOVING it does not move.
        /// </summary>
        protected override Vector2 CalculateMoveVector()
        {
            switch (_actionstatus)
            {
                case SaucerStatus.ENTERING:
                    return new Vector2(0, 1);
                default:
                    return Vector2.Zero;
            }
        }

        protected override void RunAI(double timems, double mapwidth, ICollidable player)
        {
            base.RunAI(timems, mapwidth, player);

            if (_actionstatus == SaucerStatus.MOVING && GetMinimumRange(CenteredPosition.X, player.CenteredPosition.X, mapwidth) < 1000)
            {
                // Angles 0, 20, ... 340 degrees give an evenly spaced full ring.
                for (int i = 0; i < 18; i++)
                {
                    _projectilemanager.CreateProjectile(CenteredPosition, CalculateMoveVector(i * 20), 2000, 400, _damageperhit, ProjectileType.ENEMY);
                }

                _firesound.Play();
                // Zero life makes IsAlive false, so the mine fires only once.
                _life = 0;
            }
        }
    }
}
