/*
 * Static holder for the platform audio manager. Platform code calls Initialise, and
 * CurrentInstance then hands the manager out, or throws NullReferenceException if Initialise has
 * not been called.
 */
using System;

namespace StarbeamCore.AudioManager
{
    public class AudioManager
    {
        static IAudioManager _audiomanager;

        public static IAudioManager CurrentInstance
        {
            get
            {
                if(_audiomanager==null)
                {
                    throw new NullReferenceException(
                        "You need to initialise a platform specific audio manager. Call AudioManager.Initialise in your platform code");
                }
                return _audiomanager;
            }
        }

        /// <summary>
        /// A later call replaces the stored manager, and passing null makes CurrentInstance throw
        /// again.
        /// </summary>
        public static void Initialise(IAudioManager manager)
        {
            _audiomanager = manager;
        }

    }
}
