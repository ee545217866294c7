using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Sprite;
using StarbeamCore.Animations;
using StarbeamCore.Displays;

namespace StarbeamCore.Objects
{
    //The projectile effect will be encapsulated in an AnimatedEventObject, which allows for the animation tobe run only once
    //When it goes through the animation and is no loger active it will be Destryoed off the screen
    public class AnimatedEventObject : TexturedObjectBase
    {

        /// <summary>
        /// An animation that does not repeat stops after its last frame, and that marks the object
        /// as finished.
        /// </summary>
        public bool IsFinished //will be destroyed off the map when this is true
        {
            get
            {
                return !_animationtimer.IsRunning;
            }
        }

        public AnimatedEventObject(IAnimatedSpriteMap sprite, Vector2 position, Vector2 size, int animationspeed) : base(sprite,position,size, animationspeed, false) //animations can't repeat
        {
        }

    }
}
