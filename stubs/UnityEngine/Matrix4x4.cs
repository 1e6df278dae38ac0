// Stand-in for the engine's Matrix4x4: the GUI matrix, as a scale and a translation.

namespace UnityEngine
{
    /// <summary>
    ///   A transform matrix; only scale and translation are kept (the GUI is scaled, never turned).
    /// </summary>
    public struct Matrix4x4
    {
        #region Fields

        public float m00;
        public float m11;
        public float m03;
        public float m13;

        #endregion Fields

        #region Properties

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4 { m00 = 1, m11 = 1 }; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Translation and scale in x and y (the rotation and depth are left out).
        /// </summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { m00 = s.x, m11 = s.y, m03 = pos.x, m13 = pos.y };
        }

        /// <summary>
        ///   The rect in screen space.
        /// </summary>
        internal Rect Apply(Rect r)
        {
            return new Rect(r.x * m00 + m03, r.y * m11 + m13, r.width * m00, r.height * m11);
        }

        #endregion Methods
    }
}
