/*
 * Draws a whole texture as a single image, with optional tint and fading, and gives sheet-based
 * subclasses virtual overloads that take a sprite index and frame. Here those index and frame
 * overloads ignore the index, frame and flip flag and fall back to the whole-texture draws, so
 * callers can use the same calls on plain and sheet sprites.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Sprite
{
    public class SpriteBase
    {
        /// <summary>
        /// Always 0, because this class draws no animation frames.
        /// </summary>
        public Int32 AnimationFrameCount
        {
            get
            {
                return 0;
            }
        }

        public Int32 TextureHeight
        {
            get
            {
                return _texture.Height;
            }
        }

        public Int32 TextureWidth
        {
            get
            {
                return _texture.Width;
            }
        }

        protected Texture2D _texture;

        public SpriteBase(Texture2D texture)
        {
            _texture = texture;
        }

        /// <summary>
        /// Routes through the virtual colour overload, so a subclass override of that overload also
        /// changes this one.
        /// </summary>
        public virtual void Draw(SpriteBatch sb, Rectangle destination)
        {
            Draw(sb, destination, Color.White);
        }

        /// <summary>
        /// Fades by scaling every channel of white, alpha included: transparency 1 draws the
        /// texture unchanged, and 0 leaves nothing visible under the default blend.
        /// </summary>
        public virtual void DrawWithTransparency(SpriteBatch sb, Rectangle destination, Single transparency)
        {
            sb.Begin();
            Color color = Color.White * transparency;
            sb.Draw(_texture, destination, color);
            sb.End();
        }

        public virtual void DrawWithTransparency(SpriteBatch sb, Rectangle destination, Color color, Single transparency)
        {
            sb.Begin();
            Color newcolor = color * transparency;
            sb.Draw(_texture, destination, newcolor);
            sb.End();
        }

        /// <summary>
        /// Unlike the other index overloads, this one does not delegate; it draws the whole texture
        /// itself and ignores spriteindex and frame.
        /// </summary>
        public virtual void DrawWithTransparency(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, Color color, float transparency)
        {
            sb.Begin();
            Color newcolor = color * transparency;
            sb.Draw(_texture, destination, newcolor);
            sb.End();
        }

        /// <summary>
        /// Opens and closes its own SpriteBatch pass, so it must be called outside any Begin/End
        /// pair on the same batch.
        /// </summary>
        public virtual void Draw(SpriteBatch sb, Rectangle destination, Color color)
        {
            sb.Begin();
            sb.Draw(_texture, destination, color);
            sb.End();
        }

        public virtual void Draw(SpriteBatch sb, Int32 spriteindex, Int32 frame, Rectangle destination, Color tintcolour, Boolean fliphorizontal = false)
        {
            Draw(sb, destination, tintcolour);
        }

        public virtual void Draw(SpriteBatch sb, Int32 spriteindex, Int32 frame, Rectangle destination, Boolean fliphorizontal = false)
        {
            Draw(sb, destination, Color.White);
        }

        public virtual void DrawWithTransparency(SpriteBatch sb, Int32 spriteindex, Int32 frame, Rectangle destination, Single transparency)
        {
            DrawWithTransparency(sb, destination, transparency);
        }
    }
}
