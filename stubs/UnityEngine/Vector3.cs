// Stand-in for the engine's Vector3: a point or direction in the world.

namespace UnityEngine
{
    /// <summary>
    ///   A 3D vector.
    /// </summary>
    public struct Vector3
    {
        #region Fields

        public float x;
        public float y;
        public float z;

        #endregion Fields

        #region Constructors

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        #endregion Constructors

        #region Properties

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        #endregion Properties

        #region Methods

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        }

        #endregion Methods
    }
}
