/*
 * Platform audio contract: play a song, resume, stop, and react to the app moving to the
 * background or the foreground.
 */
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AudioManager
{
    public interface IAudioManager
    {
        void PlayMusic(Song music);
        void Resume();
        void BringToForeground();
        void SendToBackground();
        void Stop();
    }
}
