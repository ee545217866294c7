/*
 * Defines animated objects placed on a scrolling background layer, and the layer that owns them.
 * On each Update the layer advances every object's animation timer and movement, drops objects
 * whose IsAlive is false, then redraws the rest into the base class's render target in ascending
 * DrawZOrder. Particle objects travel along a normalised direction until their lifespan, in
 * milliseconds, runs out. The layer's constructor calls GenerateBuffer, so the render target
 * exists before the first Update draws into it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Animations;
using StarbeamCore.Objects;
using StarbeamCore.Sprite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StarbeamCore.Backgrounds
{
    public   class AnimatedBackgroundObject : ObjectBase, IAnimatedBackgroundObject
    {
        protected IAnimatedSpriteMap _sprite;
        protected int _drawzorder;
        RepeatTimedFrameAnimation _animationtimer;
        public AnimatedBackgroundObject(IAnimatedSpriteMap sprite, Vector2 position, Vector2 size, int animationtime, int zorder=10):base(position,size)
        {
            _sprite = sprite;
            _animationtimer = new RepeatTimedFrameAnimation(sprite.AnimationFrameCount, animationtime,0);
            _drawzorder = zorder;
        }

        public int DrawZOrder { get { return _drawzorder; } }
        /// <summary>
        /// Base objects never expire, so the layer removes only objects whose override reports
        /// false, such as particles whose lifespan has run out.
        /// </summary>
        public virtual bool IsAlive { get { return true; } }
        public int UpdateAnimationSpeed { set { _animationtimer.UpdateFrameTime = value; } }
        public override void Update(double timems)
        {
            base.Update(timems);
            _animationtimer.Update(timems);
        }

        public virtual void Draw(SpriteBatch sb)
        {
            // Draws sprite index 0 at the timer's current frame; particles override this to use a
            // fixed index and frame.
            _sprite.Draw(sb, 0,_animationtimer.CurrentFrame, GetDestinationRectangle((int)_position.X),false);
        }
        
    }

    public class AnimatedScrollableBackgroundLayer : ScrollableBackgroundLayerBase, IBackgroundLayer
    {
        List<IAnimatedBackgroundObject> _objects;
        public AnimatedScrollableBackgroundLayer(GraphicsDevice gd, Rectangle drawwindow, int mapwidth, int mapheight, LayerMod layer) : base(gd, drawwindow, mapwidth, mapheight, layer)
        {
            _objects = new List<IAnimatedBackgroundObject>();
            GenerateBuffer();
            
        }
       public override void Update(double timems)
        {
            base.Update(timems);
            // The cast holds for every object added here, because both add methods accept only
            // AnimatedBackgroundObject or its subclass.
            foreach (var obj in _objects) ((AnimatedBackgroundObject)obj).Update(timems);
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // checked yet.
            for(int i=_objects.Count-1;i>-1;i--)
            {
                if (!_objects[i].IsAlive) _objects.RemoveAt(i);
            }
            // The redraw comes after removal, so expired objects vanish in the same frame.
            UpdateBackBuffer();
        }

        public void AddObjectToLayer(AnimatedBackgroundObject item)
        {
            _objects.Add(item);
        }

        private void UpdateBackBuffer()
        {
            // The target is cleared every frame because objects move and animate, and the previous
            // frame's image would otherwise remain.
            _sb.GraphicsDevice.SetRenderTarget(_dynamictexture);
            _sb.GraphicsDevice.Clear(Color.Transparent);

            // OrderBy is a stable sort, so objects with equal DrawZOrder keep the order they were
            // added in; lower values draw first and end up underneath.
            List<IAnimatedBackgroundObject> draworder = _objects.OrderBy(x => x.DrawZOrder).ToList();
           for(int i=0;i<draworder.Count;i++)
            {
                draworder[i].Draw(_sb);
            }

            // Restores the back buffer as the target so that later drawing goes to the screen.
            _sb.GraphicsDevice.SetRenderTarget(null);
        }

        public void AddParticleObject(ParticleBackgroundObject particle)
        {
            _objects.Add(particle);
        }
    }

    public class ParticleBackgroundObject : AnimatedBackgroundObject
    {
        Vector2 _movedir;
        int _lifespan;
        int _spriteindex;
        int _frameindex;
        int _movespeed;
        public override bool IsAlive
        {
            get
            {
                return _lifespan > 0;
            }
        }
        public ParticleBackgroundObject(IAnimatedSpriteMap sprite, int spriteindex, int frameindex,Vector2 startpos,Vector2 movedirection, int movespeed , Vector2 size, int animationtime, int lifespan, int drawzorder = 0):
            
            base(sprite,startpos,size,animationtime,drawzorder)
        {
            _spriteindex = spriteindex;
            _frameindex = frameindex;
            _movedir = movedirection;
            _movedir.Normalize();
            _lifespan = lifespan;
            _movespeed = movespeed;

        }

        public override void Update(double timems)
        {
            base.Update(timems);
            // Movement stops once the lifespan reaches zero, and the layer removes the particle on
            // its next Update.
            if(_lifespan>0)
            {
                _lifespan -= (int)timems;
                // movespeed is in units per second; for example, movespeed 200 over a 16 ms frame
                // moves 0.2 * 16 = 3.2 units. The lifespan loses the truncated milliseconds, so
                // 16.7 ms counts as 16.
                float dist = (float)((_movespeed / 1000f) * timems);
                _position += _movedir*dist;
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            // Uses the fixed sprite index and frame given to the constructor, so the animation
            // timer advanced in base.Update does not change what is drawn.
            _sprite.Draw(sb,_spriteindex, _frameindex, GetDestinationRectangle((int)_position.X), false);
        }
    }
}
