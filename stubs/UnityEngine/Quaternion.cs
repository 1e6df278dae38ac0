// Stand-in for the engine's Quaternion: a rotation, kept here as Euler angles in degrees.

namespace UnityEngine
{
    /// <summary>
    ///   A rotation. It keeps the Euler angles, each normalized to [0, 360) as the engine reports them.
    /// </summary>
    public struct Quaternion
    {
        #region Fields

        private Vector3 _euler;

        #endregion Fields

        #region Properties

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public Vector3 eulerAngles
        {
            get { return _euler; }
            set { _euler = new Vector3(Normalize(value.x), Normalize(value.y), Normalize(value.z)); }
        }

        #endregion Properties

        #region Methods

        private static float Normalize(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }

        #endregion Methods
    }
}
