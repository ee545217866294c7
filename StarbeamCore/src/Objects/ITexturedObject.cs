/*
 * Declares an object that is updated with time, map width and the player, and drawn through a
 * MapCameraHelper.
 */
using Microsoft.Xna.Framework.Graphics;
using StarbeamCore.Displays;

namespace StarbeamCore.Objects
{
    public interface ITexturedObject : IObject
    {
        void Update(double timems, double mapwidth, ICollidable playerpos);
        void Draw(SpriteBatch sb, MapCameraHelper camerahelper);
    }
}
