using System;
using Microsoft.Xna.Framework;


namespace StarbeamCore.Objects
{
    //The CollidableObject is the base class for any other classes in the Starship that require collision detection
    public class CollidableObject:ObjectBase, ICollidable
    {
        public virtual bool IsAlive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The box is built from the top left corner and size, both truncated to integers.
        /// </summary>
        public virtual Rectangle CollisionBox
        {
            get
            {    
             return new Rectangle((int)_position.X , (int)_position.Y,
                    (int)_size.X, (int)_size.Y);
            }
        }

        public virtual Vector2 CenteredPosition
        {
            get
            {
                var x = _position.X + (_size.X / 2);
                var y = _position.Y + (_size.Y / 2);

                return new Vector2(x, y);
            }
        }

        public CollidableObject(Vector2 startpos, Vector2 size):base(startpos,size)
        {
            _position = startpos;
            _size = size;
        }

        /// <summary>
        /// Uses Rectangle.Contains, so a point on the right or bottom edge does not count as
        /// inside.
        /// </summary>
        public bool Collides(Vector2 point)
        {
            //return whether a vector is inside of a collision box
            if (CollisionBox.Contains(point))
            {
                return true;
            }
            return false;
        }

        public bool Collides(ICollidable other)
        {
            //Return weather or not an object collides or intersects with another nobject
            if (CollisionBox.Intersects(other.CollisionBox))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The return value means the hit destroyed the object, and projectiles use it to award
        /// score.
        /// </summary>
        public virtual bool Hit(int damage)
        {
            return false;
        }

        public virtual void Push(Vector2 pushdirection)
        {
        }

        public virtual void Dispose()
        {
        }

    }

}
