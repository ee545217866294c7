/*
 * Draws one cell of a sprite sheet where each column holds one sprite and each row holds one
 * animation frame of it. Every draw method first turns the sprite index and frame into a source
 * rectangle through GetAnimatedSourceRectangle, which subclasses can override to read the sheet in
 * another layout. Each method then opens and closes its own SpriteBatch pass around a single draw
 * call. Cell size, sprite count, texture and rotation origin come from the SpriteMap base.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Sprite
{
    public class AnimatedSpriteMap : SpriteMap, IAnimatedSpriteMap
    {
        public int AnimationFrameCount
        {
            get
            {
                return _animationframecount;
            }
        }

        /// <summary>
        /// Both constructors overwrite this default with the caller's frame count, which then
        /// becomes the upper bound used to clamp frame requests.
        /// </summary>
        protected int _animationframecount = 1;

        public AnimatedSpriteMap(Texture2D texture, Vector2 sourceframesize, int spritecount, int framecount) : base(texture, sourceframesize, spritecount)
        {
            _animationframecount = framecount;
        }

        public AnimatedSpriteMap(Texture2D texture, Vector2 sourceframesize, int spritecount, int framecount, Vector2 rotationorigin) : base(texture, sourceframesize, spritecount, rotationorigin)
        {
            _animationframecount = framecount;
        }

        /// <summary>
        /// Maps a sprite and frame to pixels: x is cell width times sprite index and y is cell
        /// height times frame. Only indexes at or above their counts are clamped, to the last
        /// column or row. With 32×48 cells, 4 frames, sprite 2 and frame 5, the frame becomes 3,
        /// giving the rectangle (64, 144, 32, 48).
        /// </summary>
        protected virtual Rectangle GetAnimatedSourceRectangle(int spriteindex, int frame)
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

            // The casts truncate any fractional part of the Vector2 products.
            int x = (int)(_framesize.X * spriteindex);
            int y = (int)(_framesize.Y * frame);
            int width = (int)_framesize.X;
            int height = (int)_framesize.Y;

            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Each call wraps Begin and End around its one draw, so it must not be made while the same
        /// SpriteBatch is already between Begin and End, where SpriteBatch throws.
        /// </summary>
        public override void Draw(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, bool fliphorizontal = false)
        {
            SpriteEffects spriteeffect = SpriteEffects.None;
            if (fliphorizontal)
            {
                spriteeffect = SpriteEffects.FlipHorizontally;
            }
            sb.Begin();
            // A rotation of 0 and an origin of zero place the cell's top-left at the destination's
            // top-left; flipping mirrors the cell inside the destination.
            sb.Draw(_texture, destination, GetAnimatedSourceRectangle(spriteindex, frame), Color.White, 0.0f, Vector2.Zero, spriteeffect, 0f);
            sb.End();
        }

        public override void Draw(SpriteBatch sb, Int32 spriteindex, Int32 frame, Rectangle destination, Color tintcolour, Boolean fliphorizontal = false)
        {
            SpriteEffects spriteeffect = SpriteEffects.None;
            if (fliphorizontal)
            {
                spriteeffect = SpriteEffects.FlipHorizontally;
            }
            sb.Begin();
            sb.Draw(_texture, destination, GetAnimatedSourceRectangle(spriteindex, frame), tintcolour, 0.0f, Vector2.Zero, spriteeffect, 0f);
            sb.End();
        }

        /// <summary>
        /// Multiplying a Color by a float scales all four channels, alpha included, so transparency
        /// 0.5 turns white into about (127, 127, 127, 127), which shows half-faded under the
        /// default premultiplied alpha blend.
        /// </summary>
        public override void DrawWithTransparency(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, float transparency)
        {
            sb.Begin();
            Color color = Color.White * transparency;
            sb.Draw(_texture, destination, GetAnimatedSourceRectangle(spriteindex, frame), color);
            sb.End();
        }

        /// <summary>
        /// Applies the same fading to a caller tint: red (255, 0, 0, 255) at 0.5 becomes about
        /// (127, 0, 0, 127).
        /// </summary>
        public override void DrawWithTransparency(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, Color color, float transparency)
        {
            sb.Begin();
            Color newcolor = color * transparency;
            sb.Draw(_texture, destination, GetAnimatedSourceRectangle(spriteindex, frame), newcolor);
            sb.End();
        }

        /// <summary>
        /// Draws the cell turned by an angle in degrees. The destination is shifted by
        /// GetDrawDestinationWithRotationOffset using the unmirrored origin, while SpriteBatch
        /// rotates about the mirrored origin when flipping.
        /// </summary>
        public void DrawRotated(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, float angledegrees, bool fliphorizontal = false)
        {
            SpriteEffects spriteeffect = SpriteEffects.None;
            Vector2 rotationorigin = _rotationorigin;
            if (fliphorizontal)
            {
                spriteeffect = SpriteEffects.FlipHorizontally;
                // Mirroring the cell moves the pivot to the same distance from the right edge:
                // with a 32-wide cell and an origin x of 10, the pivot becomes x 22.
                rotationorigin = new Vector2(_framesize.X - _rotationorigin.X, _rotationorigin.Y);
                // Turns the angle by a half turn so a mirrored sprite keeps facing along the same
                // line as the unmirrored one; the half turn about the mirrored origin puts the
                // sprite back where the unmirrored origin's shift below places it.
                angledegrees -= 180;
            }
            // SpriteBatch takes radians, so 90 degrees becomes about 1.5708.
            float angleradians = MathHelper.ToRadians(angledegrees);
            sb.Begin();
            sb.Draw(_texture, GetDrawDestinationWithRotationOffset(destination, _rotationorigin), GetAnimatedSourceRectangle(spriteindex, frame), Color.White, angleradians, rotationorigin, spriteeffect, 0f);
            sb.End();
        }
    }
}
