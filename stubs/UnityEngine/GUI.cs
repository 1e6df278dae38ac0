// Stand-in for the engine's immediate-mode GUI: records every control drawn in a frame and answers clicks and typing.

using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   Controls drawn at a rect. A press and a release come on two frames: the first interactive control (button,
    ///   toggle, grid item, text field) drawn under the press takes it, and fires if the release is inside it too.
    ///   A press on a text field focuses it; typed text goes to the focused field.
    /// </summary>
    public static class GUI
    {
        #region Fields

        private static readonly GUISkin _defaultSkin = new GUISkin { name = "default" };
        private static GUISkin _skin;
        private static List<DrawnControl> _drawn = new List<DrawnControl>();
        private static int _controlCount;
        private static int _fieldCount;
        private static bool _pressOpen;
        private static bool _pressOnField;
        private static bool _releasing;
        private static Vector2 _point;
        private static int _hot = -1;
        private static int _hotItem = -1;
        private static int _focus = -1;
        private static string _typed;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   Applied to every rect drawn; identity at the start of each OnGUI.
        /// </summary>
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        ///   Its alpha is recorded with each control; white at the start of each OnGUI.
        /// </summary>
        public static Color color { get; set; } = Color.white;

        /// <summary>
        ///   The skin for controls drawn without a style; the default skin at the start of each OnGUI.
        /// </summary>
        public static GUISkin skin
        {
            get { return _skin ?? _defaultSkin; }
            set { _skin = value; }
        }

        /// <summary>
        ///   The controls of the last complete frame.
        /// </summary>
        internal static List<DrawnControl> LastFrame { get; private set; } = new List<DrawnControl>();

        #endregion Properties

        #region Methods

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Clicked(Record("Button", position, text, style, null));
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return Clicked(Record("Button", position, null, style, image));
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", position, text, style, null);
        }

        public static void Box(Rect position, string text)
        {
            Box(position, text, skin.box);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            Record("Box", position, text, style, null);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", position, null, null, image);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            Record("Texture", position, null, null, image);
        }

        /// <summary>
        ///   Flips the value when clicked.
        /// </summary>
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            var control = Record("Toggle", position, text, style, null);
            if (Clicked(control))
            {
                value = !value;
            }
            control.Value = value.ToString();
            return value;
        }

        /// <summary>
        ///   Items laid out xCount a row in the rect; answers the clicked item's index, else selected.
        /// </summary>
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            var control = Record("Grid", position, null, style, null);
            control.Items = texts;
            control.Columns = xCount;
            var index = _controlCount++;
            if (_pressOpen)
            {
                var item = ItemAt(control);
                if (item >= 0)
                {
                    _pressOpen = false;
                    _hot = index;
                    _hotItem = item;
                }
            }
            if (_releasing && _hot == index && ItemAt(control) == _hotItem)
            {
                selected = _hotItem;
            }
            control.Value = selected.ToString();
            return selected;
        }

        /// <summary>
        ///   Answers the text with what was typed into it this frame, if it has the focus.
        /// </summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            var control = Record("TextField", position, null, style, null);
            var field = _fieldCount++;
            var index = _controlCount++;
            if (_pressOpen && Contains(control))
            {
                _pressOpen = false;
                _pressOnField = true;
                _hot = index;
                _focus = field;
            }
            text = text ?? string.Empty;
            if (_focus == field && !string.IsNullOrEmpty(_typed))
            {
                foreach (var c in _typed)
                {
                    text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + c;
                }
                _typed = null;
            }
            control.Text = text;
            control.Value = text;
            return text;
        }

        /// <summary>
        ///   The screen rect of a grid item.
        /// </summary>
        internal static Rect ItemRect(DrawnControl grid, int item)
        {
            var columns = grid.Columns < 1 ? 1 : grid.Columns;
            var rows = (grid.Items.Length + columns - 1) / columns;
            var width = grid.Rect.width / columns;
            var height = grid.Rect.height / (rows < 1 ? 1 : rows);
            return new Rect(grid.Rect.x + item % columns * width, grid.Rect.y + item / columns * height, width, height);
        }

        /// <summary>
        ///   A new frame: takes this frame's press, release and typing from Input.
        /// </summary>
        internal static void BeginFrame()
        {
            _drawn = new List<DrawnControl>();
            _controlCount = 0;
            _fieldCount = 0;
            _pressOpen = Input.GetMouseButtonDown(0);
            _pressOnField = false;
            _releasing = Input.GetMouseButtonUp(0);
            _point = Input.GuiPoint;
            _typed = Input.Typed;
            if (_pressOpen)
            {
                _hot = -1;
            }
            GUILayout.BeginFrame();
        }

        /// <summary>
        ///   Before each OnGUI: identity matrix, white color, default skin, layout from the top left.
        /// </summary>
        internal static void BeginCall()
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
            _skin = null;
            GUILayout.BeginCall();
        }

        /// <summary>
        ///   The frame's controls become the last frame; a press off every text field drops the focus.
        /// </summary>
        internal static void EndFrame()
        {
            if (Input.GetMouseButtonDown(0) && !_pressOnField)
            {
                _focus = -1;
            }
            if (_releasing)
            {
                _hot = -1;
            }
            LastFrame = _drawn;
        }

        internal static void Reset()
        {
            _drawn = new List<DrawnControl>();
            LastFrame = _drawn;
            _hot = -1;
            _focus = -1;
            _pressOpen = false;
            _releasing = false;
            _typed = null;
            BeginCall();
            GUILayout.Reset();
        }

        private static DrawnControl Record(string kind, Rect position, string text, GUIStyle style, Texture image)
        {
            var control = new DrawnControl
            {
                Kind = kind,
                Text = text,
                Style = style == null ? null : style.name,
                Texture = image == null ? null : image.name,
                Rect = matrix.Apply(position),
                Alpha = color.a
            };
            _drawn.Add(control);
            return control;
        }

        /// <summary>
        ///   An interactive control: takes an open press over it, and fires on the release over it after it took the
        ///   press.
        /// </summary>
        private static bool Clicked(DrawnControl control)
        {
            var index = _controlCount++;
            if (_pressOpen && Contains(control))
            {
                _pressOpen = false;
                _hot = index;
            }
            return _releasing && _hot == index && Contains(control);
        }

        private static bool Contains(DrawnControl control)
        {
            return control.Rect.Contains(_point);
        }

        private static int ItemAt(DrawnControl grid)
        {
            for (var i = 0; i < grid.Items.Length; i++)
            {
                if (ItemRect(grid, i).Contains(_point))
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion Methods
    }

    /// <summary>
    ///   How a texture fits its rect (nothing is drawn here).
    /// </summary>
    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }
}
