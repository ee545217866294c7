/*
 * Reads the sprite sheet transposed from AnimatedSpriteMap: each row holds one sprite, and its
 * animation frames run left to right along that row.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Sprite
{
    public class AnimatedSpriteMapRToL : AnimatedSpriteMap, IAnimatedSpriteMap
    {
        public AnimatedSpriteMapRToL(Texture2D texture, Vector2 sourceframesize, int spritecount, int framecount) : base(texture, sourceframesize, spritecount, framecount)
        {
        }

        /// <summary>
        /// Uses the same clamping as the base, with the axes swapped: 32×48 cells, sprite 2 and
        /// frame 1 give x 32 and y 96, so the rectangle is (32, 96, 32, 48).
        /// </summary>
        protected override Rectangle GetAnimatedSourceRectangle(int spriteindex, int frame)
        {
            // Clip to the number of sprites in the texture
            if (spriteindex >= _spritecount)
            {
                spriteindex = _spritecount - 1;
            }
            // Clip to the number of frams in the texture
            if (frame >= _animationframecount)
            {
                frame = _animationframecount - 1;
            }

            int x = (int)(_framesize.X * frame);
            int y = (int)(_framesize.Y * spriteindex);
            int width = (int)_framesize.X;
            int height = (int)_framesize.Y;

            return new Rectangle(x, y, width, height);
        }
    }
}
