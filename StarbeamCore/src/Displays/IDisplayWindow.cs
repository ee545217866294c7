/*
 * Declares a screen contract that loads content with a randomiser seed, updates with a time in
 * milliseconds, draws, and handles backgrounding.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace StarbeamCore.Displays
{
    public interface IDisplayWindow
    {
        void LoadContent(ContentManager content, int randomiserseed);
        void Draw(SpriteBatch sb);
        void Update(double timems);
        void OnBackgrounding();
    }
}
