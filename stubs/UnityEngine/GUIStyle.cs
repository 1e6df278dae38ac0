// Stand-in for the engine's GUIStyle: how a control looks, known here by name only.

namespace UnityEngine
{
    /// <summary>
    ///   A control style; the console shows its name.
    /// </summary>
    public class GUIStyle
    {
        #region Constructors

        internal GUIStyle(string name)
        {
            this.name = name;
        }

        #endregion Constructors

        #region Properties

        public string name { get; set; }

        #endregion Properties
    }
}
