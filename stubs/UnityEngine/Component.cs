// Stand-in for the engine's Component: a part of a game object.

namespace UnityEngine
{
    /// <summary>
    ///   A part of a game object, with shortcuts to the object's other parts.
    /// </summary>
    public class Component : Object
    {
        #region Fields

        /// <summary>
        ///   Life cycle: Awake has run (and OnEnable if enabled), Start has run, OnEnable was the last of the pair called.
        /// </summary>
        internal bool Awoken;
        internal bool Started;
        internal bool EnableCalled;

        #endregion Fields

        #region Properties

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        /// <summary>
        ///   The object's NetworkView, or null.
        /// </summary>
        public NetworkView networkView
        {
            get { return GetComponent<NetworkView>(); }
        }

        #endregion Properties

        #region Methods

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        /// <summary>
        ///   A shallow copy of this component for a clone of its object, with a fresh life cycle.
        /// </summary>
        internal Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.Awoken = false;
            copy.Started = false;
            copy.EnableCalled = false;
            copy.Destroyed = false;
            return copy;
        }

        #endregion Methods
    }
}
