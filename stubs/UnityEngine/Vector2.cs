// Stand-in for the engine's Vector2: a 2D point or move (screen pixels, touch deltas).

namespace UnityEngine
{
    /// <summary>
    ///   A 2D vector.
    /// </summary>
    public struct Vector2
    {
        #region Fields

        public float x;
        public float y;

        #endregion Fields

        #region Constructors

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        #endregion Constructors

        #region Properties

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }

        #endregion Properties

        #region Methods

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        #endregion Methods
    }
}
