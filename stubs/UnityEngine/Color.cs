// Stand-in for the engine's Color: RGBA in 0..1.

namespace UnityEngine
{
    /// <summary>
    ///   A color; the GUI color's alpha fades what is drawn.
    /// </summary>
    public struct Color
    {
        #region Fields

        public float r;
        public float g;
        public float b;
        public float a;

        #endregion Fields

        #region Constructors

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        #endregion Constructors

        #region Properties

        public static Color white
        {
            get { return new Color(1, 1, 1); }
        }

        public static Color green
        {
            get { return new Color(0, 1, 0); }
        }

        public static Color red
        {
            get { return new Color(1, 0, 0); }
        }

        #endregion Properties
    }
}
