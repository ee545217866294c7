using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

//Base class to create spritemaps out of texture and source frame dimensions , calculates the source rectangle to use
namespace StarbeamCore.Sprite
{
    /// <summary>
    /// Frames sit side by side in a single row of the texture, so frame N starts at N times the
    /// frame width on the x axis.
    /// </summary>
    public class SpriteMap : SpriteBase, IAnimatedSpriteMap
    {
        protected Vector2 _framesize;
        protected Vector2 _rotationorigin;
        protected int _spritecount = 1;


        public SpriteMap(Texture2D texture, Vector2 sourceframesize, int spritecount) : base(texture)
        {
            _spritecount = spritecount;
            _framesize = sourceframesize;
            _rotationorigin = new Vector2(_framesize.X / 2, _framesize.Y / 2);
        }

        public SpriteMap(Texture2D texture, Vector2 sourceframesize, int spritecount, Vector2 rotationorigin) : base(texture)
        {
            _spritecount = spritecount;
            _framesize = sourceframesize;
            _rotationorigin = rotationorigin;
        }

        /// <summary>
        /// An index past the last frame is clamped to the last frame; a negative index is not
        /// clamped.
        /// </summary>
        protected Rectangle GetSourceRectangle (int spriteindex)
        {
            if (spriteindex >= _spritecount)
            {
                spriteindex = _spritecount - 1;
            }

            // Worked example: frame width 64 and index 1 give a source rectangle at x 64, width
            // 64, y 0.
            int x = (int)(_framesize.X * spriteindex);
            return new Rectangle(x, 0, (int)_framesize.X, (int)_framesize.Y);
        }

        /// <summary>
        /// The returned rectangle is shifted by the given rotation origin scaled to the destination
        /// size, because SpriteBatch draws a rotated sprite with its origin at the destination
        /// position.
        /// </summary>
        protected Rectangle GetDrawDestinationWithRotationOffset(Rectangle destination, Vector2 rotationorigin)
        {
            //This function will calculate the destination drawing size for a rotated sprite
            //taking into account the rotation origin point
            float scalex = destination.Width / _framesize.X;
            // Worked example: a 32 wide frame drawn 64 wide with origin x 16 gives scalex 2 and a
            // shift of 32 pixels.
            float scaley = destination.Height / _framesize.Y;

            //calculate new destination from roation origin 
            return new Rectangle(destination.Left + (int)(rotationorigin.X * scalex), destination.Top + (int)(rotationorigin.Y * scaley),
                //width and height don't change
                destination.Width, destination.Height);
            
        }
        //Standard unrotated sprite drawing
        public void Draw(SpriteBatch sb, int frame, Rectangle destination, bool fliphorizontal = false)
        {
            // Each draw call opens and closes its own batch, so callers must not already be inside
            // Begin.
            sb.Begin();
            sb.Draw(_texture, destination, GetSourceRectangle(frame), Color.White, 0f, Vector2.Zero,
                fliphorizontal ? SpriteEffects.FlipHorizontally : SpriteEffects.None, 0f);
            sb.End();
        }
        //Adds a rotation parameter and a colour tint parameter to the standard draw function
        public virtual void DrawRotated(SpriteBatch sb, int frame, Rectangle destination, float angledegrees, bool fliphorizontal = false)
        {
            DrawRotated(sb, frame, destination, angledegrees, Color.White, fliphorizontal);
        }

        public virtual void DrawRotated(SpriteBatch sb, int frame, Rectangle destination, float angledegrees, Color tintcolour, bool fliphorizontal = false)
        {
            //convert degrees to the radians that SpriteBatch Draw() can use
            float radians = MathHelper.ToRadians(angledegrees);

            //Flip effect for Right to left facing sprites
            SpriteEffects spriteflip = SpriteEffects.None;
            Vector2 rotateorigin = _rotationorigin;

            if (fliphorizontal)
            {
                spriteflip = SpriteEffects.FlipHorizontally;
                // Flipping mirrors the texture, so the origin is mirrored across the frame width
                // to keep the pivot on the same part of the sprite, and the destination is shifted
                // by the same mirrored origin.
                rotateorigin = new Vector2(_framesize.X - _rotationorigin.X, _rotationorigin.Y);
            }
            
            sb.Begin();
            sb.Draw(_texture, GetDrawDestinationWithRotationOffset(destination, rotateorigin), GetSourceRectangle(frame), tintcolour,
                radians, rotateorigin, spriteflip, 0);
            sb.End();
      }
    }
}
