// Stand-in for the engine's AudioSource: records what it is told to play; no sound comes out.

using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   A sound player on an object. It counts its plays, and the clips played at a point are listed.
    /// </summary>
    public class AudioSource : Behaviour
    {
        #region Fields

        /// <summary>
        ///   Every clip given to PlayClipAtPoint since the last Engine.Reset.
        /// </summary>
        public static readonly List<AudioClip> ClipsPlayedAtPoint = new List<AudioClip>();

        #endregion Fields

        #region Properties

        public bool mute { get; set; }

        /// <summary>
        ///   How many times Play was called.
        /// </summary>
        public int PlayCount { get; private set; }

        #endregion Properties

        #region Methods

        public void Play()
        {
            PlayCount++;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            ClipsPlayedAtPoint.Add(clip);
        }

        #endregion Methods
    }
}
