// Stand-in for the engine's Animator: records the last trigger it was given; nothing is animated.

namespace UnityEngine
{
    /// <summary>
    ///   An animation controller.
    /// </summary>
    public class Animator : Behaviour
    {
        #region Properties

        /// <summary>
        ///   The last trigger set, or null.
        /// </summary>
        public string LastTrigger { get; private set; }

        #endregion Properties

        #region Methods

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }

        #endregion Methods
    }
}
