// Stand-in for the engine's GUISkin: a set of named styles.

using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   Named styles; asking for a name gives the same style each time.
    /// </summary>
    public class GUISkin : Object
    {
        #region Fields

        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        #endregion Fields

        #region Properties

        public GUIStyle label
        {
            get { return GetStyle("label"); }
        }

        public GUIStyle button
        {
            get { return GetStyle("button"); }
        }

        public GUIStyle box
        {
            get { return GetStyle("box"); }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   The skin's style with that name.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!_styles.TryGetValue(styleName, out style))
            {
                style = new GUIStyle(styleName);
                _styles[styleName] = style;
            }
            return style;
        }

        #endregion Methods
    }
}
