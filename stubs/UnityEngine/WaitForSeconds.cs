// Stand-in for the engine's WaitForSeconds: a coroutine wait in game time.

namespace UnityEngine
{
    /// <summary>
    ///   Resumes the coroutine on the first frame at least this many seconds of game time later.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        #region Constructors

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        #endregion Constructors

        #region Properties

        internal float Seconds { get; private set; }

        #endregion Properties
    }
}
