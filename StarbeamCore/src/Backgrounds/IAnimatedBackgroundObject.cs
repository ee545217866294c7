/*
 * Animated background object: it updates with elapsed milliseconds, draws itself, and reports its
 * draw order and whether it is still alive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Backgrounds
{
    interface IAnimatedBackgroundObject
    {
       void Update(double timems);
       void Draw(SpriteBatch sb);
       int DrawZOrder { get; }
       bool IsAlive { get; }
    }
}
