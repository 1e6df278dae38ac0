// Stand-in for the engine's Rect: a screen rectangle from its top left corner.

namespace UnityEngine
{
    /// <summary>
    ///   A rectangle; y grows downwards as in the GUI.
    /// </summary>
    public struct Rect
    {
        #region Fields

        public float x;
        public float y;
        public float width;
        public float height;

        #endregion Fields

        #region Constructors

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        #endregion Constructors

        #region Properties

        public float xMin
        {
            get { return x; }
        }

        public float xMax
        {
            get { return x + width; }
        }

        public float yMin
        {
            get { return y; }
        }

        public float yMax
        {
            get { return y + height; }
        }

        #endregion Properties

        #region Methods

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            // Prints x,y WxH rounded to whole numbers, e.g. 10,20 300x40, unlike Unity's Rect,
            // which prints labelled values such as (x:10.00, y:20.00, width:300.00, height:40.00).
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0},{1:0} {2:0}x{3:0}", x, y, width, height);
        }

        #endregion Methods
    }
}
