/*
 * Classifies projectiles as PLAYER (0) or ENEMY (1).
 */
namespace StarbeamCore.Objects.Projectiles
{
    public enum ProjectileType
    {
        PLAYER = 0,
        ENEMY = 1,
    }
}
