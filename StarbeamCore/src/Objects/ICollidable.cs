/*
 * Declares collision objects: liveness, point or object collision tests, a collision box, a
 * centred position, damage through Hit, pushing and disposal.
 */
using Microsoft.Xna.Framework;

namespace StarbeamCore.Objects
{
    public interface ICollidable : IObject
    {
        bool IsAlive { get; }
        bool Collides(Vector2 point);
        bool Collides(ICollidable other);
        bool Hit(int damage);
        void Dispose();
        Rectangle CollisionBox { get;}
        void Push(Vector2 pushdirection);
        Vector2 CenteredPosition { get; }
    }
}
