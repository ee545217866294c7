/*
 * Declares drawing from a sprite map by sprite index and animation frame into a destination
 * rectangle, with overloads for tint, transparency, rotation and horizontal flip.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Objects;
using StarbeamCore.Objects.AI;

namespace StarbeamCore.Sprite
{
    public interface IAnimatedSpriteMap
    {
        int AnimationFrameCount { get;}
        void Draw(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, Color tintcolour, bool fliphorizontal = false);
        void Draw(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, bool fliphorizontal = false);
        /// <summary>
        /// Unlike the other transparency overloads, this one takes no sprite index or frame.
        /// </summary>
        void DrawWithTransparency(SpriteBatch sb, Rectangle destination, float transparency);
        void DrawWithTransparency(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, float transparency);
        void DrawWithTransparency(SpriteBatch sb, int spriteindex, int frame, Rectangle destination, Color color, float transparency);
        /// <summary>
        /// The rotation overloads take a frame but no sprite index, and the angle is given in
        /// degrees.
        /// </summary>
        void DrawRotated(SpriteBatch sb, int frame, Rectangle destination, float angledegrees, bool fliphorizontal = false);
        void DrawRotated(SpriteBatch sb, int frame, Rectangle destination, float angledegrees, Color tintcolour, bool fliphorizontal = false);
    }
}
