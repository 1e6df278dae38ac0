// Stand-in for the engine's Transform: where an object is and how it is turned.

namespace UnityEngine
{
    /// <summary>
    ///   Position and rotation in the world (objects here have no parents).
    /// </summary>
    public sealed class Transform : Component
    {
        #region Properties

        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = new Quaternion { eulerAngles = value }; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Turns by angle degrees around the axis (turns around one axis at a time are what the game does).
        /// </summary>
        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = eulerAngles + axis * angle;
        }

        #endregion Methods
    }
}
