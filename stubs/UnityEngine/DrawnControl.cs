// Stand-in part of the engine's GUI: the record of one control drawn in a frame, for the console player and tests.

namespace UnityEngine
{
    /// <summary>
    ///   A control as drawn: Kind is Button, Label, Box, Texture, Toggle, Grid or TextField; Rect is in screen pixels
    ///   (after GUI.matrix); Alpha is GUI.color's alpha; Value is "True"/"False" for a toggle, the selected index for
    ///   a grid, the text for a text field (its Text too).
    /// </summary>
    public class DrawnControl
    {
        #region Fields

        public string Kind;
        public string Text;
        public string Style;
        public string Texture;
        public Rect Rect;
        public float Alpha;
        public string Value;
        public string[] Items;

        /// <summary>
        ///   Items a row for a grid.
        /// </summary>
        internal int Columns;

        #endregion Fields
    }
}
