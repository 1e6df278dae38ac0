// Stand-in for the engine's GUILayoutOption: a fixed width or height for a layout control.

namespace UnityEngine
{
    /// <summary>
    ///   GUILayout.Width or GUILayout.Height.
    /// </summary>
    public sealed class GUILayoutOption
    {
        #region Constructors

        internal GUILayoutOption(bool isWidth, float value)
        {
            IsWidth = isWidth;
            Value = value;
        }

        #endregion Constructors

        #region Properties

        internal bool IsWidth { get; private set; }

        internal float Value { get; private set; }

        #endregion Properties
    }
}
