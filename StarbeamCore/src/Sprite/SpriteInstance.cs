/*
 * Pairs a position, settable only within this assembly, with an animated sprite map.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Sprite
{
    public class SpriteInstance
    {
        public Vector2 Position { get; internal set; }

        public AnimatedSpriteMap _sprite;
    }
}
