// Stand-in for the engine's Input: one mouse button and one finger, fed frame by frame by the console player.

using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    ///   The pointer state of the current frame. The console player (or a test through it) queues one state per
    ///   frame; a frame with nothing queued keeps the button as it was. On a touch platform the pointer is also a
    ///   finger.
    /// </summary>
    public static class Input
    {
        #region Fields

        private static readonly Queue<PointerState> _queue = new Queue<PointerState>();
        private static PointerState _current;
        private static PointerState _previous;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   True while the button or a finger is down.
        /// </summary>
        public static bool anyKey
        {
            get { return _current.Held; }
        }

        /// <summary>
        ///   One finger while it is down and in the frame it lifts, on a touch platform.
        /// </summary>
        public static int touchCount
        {
            get
            {
                var touch = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
                return touch && (_current.Held || _previous.Held) ? 1 : 0;
            }
        }

        /// <summary>
        ///   The pointer in GUI space (from the top left) for the GUI's hit tests.
        /// </summary>
        internal static Vector2 GuiPoint
        {
            get { return _current.Point; }
        }

        /// <summary>
        ///   Characters typed this frame ('\b' erases one).
        /// </summary>
        internal static string Typed
        {
            get { return _current.Typed; }
        }

        #endregion Properties

        #region Methods

        public static bool GetMouseButton(int button)
        {
            return button == 0 && _current.Held;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && _current.Held && !_previous.Held;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !_current.Held && _previous.Held;
        }

        /// <summary>
        ///   "Mouse X" / "Mouse Y": the pointer's move this frame times the default sensitivity 0.1 (y up).
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X":
                    return _current.Delta.x * 0.1f;
                case "Mouse Y":
                    return _current.Delta.y * 0.1f;
                default:
                    return 0f;
            }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch
            {
                deltaPosition = _current.Delta
            };
        }

        /// <summary>
        ///   Queues the pointer for one frame: held or not, at a GUI point, moved by delta (y up), with typed text.
        /// </summary>
        internal static void Queue(bool held, Vector2 point, Vector2 delta, string typed)
        {
            _queue.Enqueue(new PointerState { Held = held, Point = point, Delta = delta, Typed = typed });
        }

        /// <summary>
        ///   Takes the next queued state for the new frame.
        /// </summary>
        internal static void NextFrame()
        {
            _previous = _current;
            _current = _queue.Count > 0 ? _queue.Dequeue() : new PointerState { Held = _previous.Held, Point = _previous.Point };
        }

        internal static void Reset()
        {
            _queue.Clear();
            _current = new PointerState();
            _previous = new PointerState();
        }

        #endregion Methods

        #region Types

        private struct PointerState
        {
            public bool Held;
            public Vector2 Point;
            public Vector2 Delta;
            public string Typed;
        }

        #endregion Types
    }

    /// <summary>
    ///   A finger on the screen.
    /// </summary>
    public struct Touch
    {
        public Vector2 deltaPosition;
    }
}
