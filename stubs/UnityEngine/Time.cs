// Stand-in for the engine's Time: game time advancing by a fixed step each frame.

namespace UnityEngine
{
    /// <summary>
    ///   Game time; every frame is 0.02 s long, whether the frames run in real time or not.
    /// </summary>
    public static class Time
    {
        #region Fields

        /// <summary>
        ///   The time of the current frame (set by Engine).
        /// </summary>
        internal static double Now;

        #endregion Fields

        #region Properties

        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static float time
        {
            get { return (float)Now; }
        }

        #endregion Properties
    }
}
