// Stand-in for the engine's GUILayout: controls placed one under the other from the top left, or side by side in
// a horizontal row.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   Automatic layout. A control is 60 high unless Height says otherwise, and as wide as the flow allows (the
    ///   screen in the vertical flow, what is left of a row in a row) unless Width says otherwise. No margins. A
    ///   FlexibleSpace in a row takes the row's free width as measured on the frame before.
    /// </summary>
    public static class GUILayout
    {
        #region Fields

        private const float DefaultHeight = 60f;

        private static readonly Dictionary<int, float> _flexibleWidths = new Dictionary<int, float>();
        private static float _y;
        private static bool _inRow;
        private static int _row;
        private static float _rowTop;
        private static float _rowWidth;
        private static float _rowX;
        private static float _rowHeight;
        private static float _rowFixed;
        private static int _rowFlexibles;
        private static float _flexibleWidth;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   The screen width in GUI.matrix space.
        /// </summary>
        private static float ScreenWidth
        {
            get { return UnityEngine.Screen.width / (GUI.matrix.m00 == 0 ? 1 : GUI.matrix.m00); }
        }

        #endregion Properties

        #region Methods

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(true, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(false, height);
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            Label(text, GUI.skin.label, options);
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Label(Next(options, DefaultHeight), text, style);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return Button(text, GUI.skin.button, options);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Button(Next(options, DefaultHeight), text, style);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.Toggle(Next(options, DefaultHeight), value, text, style);
        }

        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUI.TextField(Next(options, DefaultHeight), text, style);
        }

        /// <summary>
        ///   Without a Height the grid is 60 high a row of items.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
        {
            var rows = (texts.Length + Math.Max(1, xCount) - 1) / Math.Max(1, xCount);
            return GUI.SelectionGrid(Next(options, Math.Max(1, rows) * DefaultHeight), selected, texts, xCount, style);
        }

        /// <summary>
        ///   Empty space in the flow's direction.
        /// </summary>
        public static void Space(float pixels)
        {
            if (_inRow)
            {
                _rowX += pixels;
                _rowFixed += pixels;
            }
            else
            {
                _y += pixels;
            }
        }

        /// <summary>
        ///   In a row, pushes what follows towards the row's right end.
        /// </summary>
        public static void FlexibleSpace()
        {
            if (_inRow)
            {
                _rowFlexibles++;
                _rowX += _flexibleWidth;
            }
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
            var width = Option(options, true);
            _inRow = true;
            _rowTop = _y;
            _rowWidth = width ?? ScreenWidth;
            _rowX = 0;
            _rowHeight = 0;
            _rowFixed = 0;
            _rowFlexibles = 0;
            float flexible;
            _flexibleWidth = _flexibleWidths.TryGetValue(_row, out flexible) ? flexible : 0;
        }

        public static void EndHorizontal()
        {
            if (!_inRow)
            {
                return;
            }
            _flexibleWidths[_row] = _rowFlexibles == 0 ? 0 : Math.Max(0, (_rowWidth - _rowFixed) / _rowFlexibles);
            _row++;
            _inRow = false;
            _y = _rowTop + _rowHeight;
        }

        /// <summary>
        ///   Rows are counted from the start of each frame to find last frame's measure.
        /// </summary>
        internal static void BeginFrame()
        {
            _row = 0;
        }

        /// <summary>
        ///   Each OnGUI starts its flow at the top left.
        /// </summary>
        internal static void BeginCall()
        {
            _y = 0;
            _inRow = false;
        }

        internal static void Reset()
        {
            _flexibleWidths.Clear();
            _row = 0;
            BeginCall();
        }

        /// <summary>
        ///   The next control's rect in the flow.
        /// </summary>
        private static Rect Next(GUILayoutOption[] options, float defaultHeight)
        {
            var height = Option(options, false) ?? defaultHeight;
            var width = Option(options, true);
            if (_inRow)
            {
                var rowRect = new Rect(_rowX, _rowTop, width ?? Math.Max(0, _rowWidth - _rowX), height);
                _rowX += rowRect.width;
                _rowFixed += rowRect.width;
                _rowHeight = Math.Max(_rowHeight, height);
                return rowRect;
            }
            var rect = new Rect(0, _y, width ?? ScreenWidth, height);
            _y += height;
            return rect;
        }

        private static float? Option(GUILayoutOption[] options, bool width)
        {
            float? value = null;
            foreach (var option in options ?? new GUILayoutOption[0])
            {
                if (option != null && option.IsWidth == width)
                {
                    value = option.Value;
                }
            }
            return value;
        }

        #endregion Methods
    }
}
