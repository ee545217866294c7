/*
 * Music control over MediaPlayer that remembers the current song and whether music is enabled. The
 * first play enables music when audio control is available. Later enable and disable calls change
 * that flag, and each play request either starts the remembered song or stops playback, depending
 * on the flag.
 */
using Microsoft.Xna.Framework.Media;

namespace StarbeamCore.AudioManager
{
    public class AudioManagerBase:IAudioManager
    {
        protected bool _gamemusicenabled;
        public Song _nowplaying;
        bool _isinitialised;

        public AudioManagerBase()
        {
            // Songs loop, and the volume starts at half.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = 0.5f;
        }

        public virtual bool IsAudioControlAvailable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stops the music and keeps the user's choice, so BringToForeground plays again only when
        /// music was on.
        /// </summary>
        public void SendToBackground()
        {
            Stop();
        }

        public void BringToForeground()
        {
            PlayMusic();
        }

        public void UserEnableMusic()
        {
            // Acts only when music is off and the platform allows audio control, so repeated calls
            // do nothing.
            if (!_gamemusicenabled && IsAudioControlAvailable)
            {
                _gamemusicenabled = true;
                PlayMusic();
            }
        }

        public void UserDisabledMusic()
        {
            _gamemusicenabled = false;
            Stop();
        }


        public void PlayMusic(Song music)
        {
            _nowplaying = music;
            PlayMusic();
        }

        void PlayMusic()
        {
            // On the first call only, music is switched on unless the platform reports no audio
            // control.
            if(!_isinitialised)
            {
                if (IsAudioControlAvailable)
                {
                    _gamemusicenabled = true;
                }
      
                _isinitialised = true;
            }

            // With no song stored nothing happens, so a BringToForeground before any
            // PlayMusic(Song) stays silent.
            if(_nowplaying!=null)
            {
                if(_gamemusicenabled)
                {
                    MediaPlayer.Play(_nowplaying);
                }
                else
                {
                    MediaPlayer.Stop();
                }
            }
        }

        public void Resume()
        {
            // Resumes paused playback only when music is enabled.
            if(_gamemusicenabled)
                MediaPlayer.Resume();
        }

        public void Stop()
        {
            MediaPlayer.Stop();
        }
    }
}
