/*
 * Contract for a background layer: it advances by elapsed milliseconds and draws with a sprite
 * batch and the map's MapCameraHelper.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using StarbeamCore.Displays;
using StarbeamCore.Sprite;

namespace StarbeamCore.Backgrounds
{
    public interface IBackgroundLayer
    {
        void Draw(SpriteBatch sb, MapCameraHelper camerahelper);
        void Update(double timems);
    }
}
