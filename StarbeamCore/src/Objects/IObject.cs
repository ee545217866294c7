/*
 * Declares the base contract for anything with a position and a size.
 */
using Microsoft.Xna.Framework;

namespace StarbeamCore.Objects
{
    public interface IObject
    {
        Vector2 Position { get; }
        Vector2 Size { get; }
    }
}
