using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Level;
using StarbeamCore.Objects.AI;


namespace StarbeamCore.Objects.Projectiles
{
    //This class handles projectiles from the Ship and attacking UI, it also handles most of the game's collision
    public class Projectile : CollidableObject
    {
        /// <summary>
        /// A pooled projectile that Fire reuses; it is active while range remains.
        /// </summary>
        private Vector2 _trajectory;

        private float _remainingrange;
        private float _projectilespeed;

        private ProjectileType _type;
        private int _damageinflicted;


        public ProjectileType DamageType
        {
            get { return _type; }
        }

        public bool IsActive
        {
            get
            {
                return _remainingrange > 0;
            }
        }

        public Projectile(Vector2 size) : base(Vector2.Zero, size)
        {
            _remainingrange = 0;
        }

        public void Fire(Vector2 startpos, Vector2 trajectory, float range, int speed, ProjectileType type, int damage)
        {
            _type = type;
            _position = startpos;
            _trajectory = trajectory;
            //trajectory needs to be normalised so the projectile travels in one trajectory
            //if the angle or combined values of the two prop values are greater than one then
            //it will not travel in a uniform straight line
            _trajectory.Normalize();
            _projectilespeed = speed;
            _remainingrange = range;
            _damageinflicted = damage;
        }


        //Pass specific objects to collide with instead of the entire list 
        public void Update(double timems, double mapwidth, float floory, ILevel level, ref List<ICollidable> objects)
        {
            if (IsActive)
            {
                //calculate how far to move
                float movement = (float)(_projectilespeed / 1000 * timems);

                //if remaining distance is gretaer than teh total distance travelable that frame, just clamp the value
                if (movement > _remainingrange)
                {
                    _position += _trajectory * _remainingrange;
                    _remainingrange = 0;
                }
                else
                {
                    _position += _trajectory * movement;
                    _remainingrange -= movement;
                }


                //Detect collision witn any of the level objects which aren't the player
                foreach (ICollidable obj in objects)
                {
                    //Iterate through all objects which can potentially collide ewith the projectile
                    if (obj.Collides(this))
                    {
                        if (obj.Hit(_damageinflicted))
                        {
                            //Cehck if the object killed anything
                            if(obj is IScore)
                            {
                                //Cast it to IScore and add the killing points
                                level.AddToScore(((IScore)obj).ScoreValue, obj.CenteredPosition);
                            }



                        }
                        _remainingrange = 0;  //Collided with a UI, destroy projectile
                        break;
                    }
                }


                //Check that the projectile isnt off the map and reset it's remaining range if teh projectile has gone off
                //This will remove unnessesary drawing calls
                if (_position.X > mapwidth)
                {
                    _position.X -= (float)mapwidth;
                }

                if (_position.X < 0)
                {
                    _position.X += (float)mapwidth;
                }

                if (_position.Y < 0)
                {
                    _remainingrange = 0;
                }

                if (_position.Y > (floory))
                {
                    _remainingrange = 0;
                }

            }
        }
    }
}
