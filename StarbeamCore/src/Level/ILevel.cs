/*
 * Declares a level that takes score awards tied to a position and can be disposed.
 */
using Microsoft.Xna.Framework;

namespace StarbeamCore.Level
{
    public interface ILevel
    {
        void AddToScore(int ScoreValue, Vector2 position);
        void Dispose();
    }
}
