/*
 * Declares collidable AI whose update gets elapsed time, map width and the player.
 */
namespace StarbeamCore.Objects.AI
{
    public interface AIIntelligence : ICollidable
    {
        void Update(double timems, double mapwidth, ICollidable playerpos);
    }
}
