/*
 * Declares a contract for controllers that draw themselves with a SpriteBatch.
 */
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.ControlDevices
{
    public interface IDrawableController
    {
        void Draw(SpriteBatch sb);
    }
}
