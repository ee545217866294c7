/*
 * Base for collidable objects drawn from an animated sprite map. The constructor picks a repeating
 * or one-shot frame timer from the sprite's frame count, and Update advances that timer. Each Draw
 * overload asks the camera helper whether the object's map rectangle is visible and where its X
 * lands on screen before drawing. Subclasses choose which sprite to draw by overriding
 * GetSpriteIndex, as Building does with its damage states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Animations;
using StarbeamCore.Sprite;
using StarbeamCore.Displays;


namespace StarbeamCore.Objects
{
    public class TexturedObjectBase : CollidableObject, ITexturedObject
    {
        protected IAnimatedSpriteMap _spritemap;
        protected ITimedFrameAnimation _animationtimer;


        /// <summary>
        /// The default of 0 draws the first sprite. Overrides select another, for example by
        /// remaining life.
        /// </summary>
        protected virtual int GetSpriteIndex
        {
            get
            {
                return 0;
            } 
        }

        //===============CONSTRUCTOR===================
        public TexturedObjectBase(IAnimatedSpriteMap sprite, Vector2 startpos, Vector2 size, int animspeed, bool repeatableanimation = true):base(startpos, size)
        {
            _spritemap = sprite;

            // A non-repeating timer stops after the last frame, which AnimatedEventObject reads
            // through IsRunning to report that it is finished.
            if (repeatableanimation)
            {
                _animationtimer = new RepeatTimedFrameAnimation(sprite.AnimationFrameCount, animspeed, 0);
            }
            else
            {
                _animationtimer = new SingleTimedFrameAnimation(sprite.AnimationFrameCount, animspeed, 0);
            }
        }

        /// <summary>
        /// Entry point for callers that pass the map width and the player. This base class ignores
        /// both and only advances the animation.
        /// </summary>
        public virtual void Update(double timems, double mapwidth, ICollidable playerpos)
        {
            //for objects which dont move or need reference to level width or player character
            Update(timems);
        }

        public override void Update(double timems)
        {
            _animationtimer.Update(timems);
        }

        //===============Drawing=============

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper)
        {
            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                out int xpos))
            {
                // Only the screen X from the camera helper is used. Y and size come straight from
                // the object's fields through GetDestinationRectangle.
                _spritemap.Draw(sb, GetSpriteIndex, _animationtimer.CurrentFrame, GetDestinationRectangle(xpos));
            }
        }

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper, float alpha)
        {
            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                out int xpos))
            {
                // Same visibility test and destination as the plain Draw, with an alpha passed on
                // to the sprite map.
                _spritemap.DrawWithTransparency(sb, GetSpriteIndex, _animationtimer.CurrentFrame, GetDestinationRectangle(xpos), alpha);
            }
        }

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper, int rotation, Color tintcolour)
        {
            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                out int xpos))
            {
                // Passes GetSpriteIndex in the frame position and leaves out
                // _animationtimer.CurrentFrame, so the frame timer does not affect this rotated
                // draw.
                _spritemap.DrawRotated(sb, GetSpriteIndex, GetDestinationRectangle(xpos), rotation, tintcolour);
            }
        }

        public virtual void Draw(SpriteBatch sb, MapCameraHelper camerahelper, int rotangle)
        {
            if (camerahelper.MapDrawPositionRectangle(new Rectangle((int)_position.X, (int)_position.Y, (int)_size.X, (int)_size.Y),
                out int xpos))
            {
                _spritemap.DrawRotated(sb, GetSpriteIndex, GetDestinationRectangle(xpos), rotangle);
            }
        }


    }
}
