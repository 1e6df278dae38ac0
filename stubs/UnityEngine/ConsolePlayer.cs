// Stand-in for the engine's player window: a console that prints what the GUI drew and takes commands on
// standard input (clicks, typing, drags, 3D picks, dialog answers).

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    ///   Plays the game on the console. After each command it steps frames until the screen has settled: the drawn
    ///   controls unchanged for 0.6 s of game time, 4 s at most. Fades count as changes, since menus fade out
    ///   before the next screen comes.
    /// </summary>
    public static class ConsolePlayer
    {
        #region Fields

        private const int SettledFrames = 30;
        private const int MaxSettleFrames = 200;
        private const int DragFrames = 5;

        private const string Help = "Commands: click NAME | click X Y | type TEXT | backspace N | drag DX DY | object NAME | objects | dialog BUTTON | wait SECONDS | show | quit";

        private static readonly Stopwatch _clock = new Stopwatch();
        private static bool _realTime;
        private static double _nextFrameAt;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   The controls of the last frame.
        /// </summary>
        public static List<DrawnControl> Drawn
        {
            get { return GUI.LastFrame; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Plays the scene in real time until quit, the end of input or Application.Quit; answers 0.
        /// </summary>
        public static int Run(string sceneName)
        {
            _realTime = true;
            _clock.Restart();
            _nextFrameAt = 0;
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true };
            Engine.Start(sceneName);
            Settle();
            Console.WriteLine(Screen());
            reader.Start();
            while (!Engine.QuitRequested)
            {
                string line;
                if (lines.TryTake(out line))
                {
                    if (line.Trim() == "quit")
                    {
                        break;
                    }
                    try
                    {
                        Console.WriteLine(Execute(line));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e is ArgumentException || e is InvalidOperationException ? e.Message : e.ToString());
                    }
                }
                else if (lines.IsCompleted)
                {
                    break;
                }
                else
                {
                    Step();
                }
            }
            return 0;
        }

        /// <summary>
        ///   Runs one command, stepping frames without sleeping, then lets the screen settle. A command that cannot
        ///   be done (unknown, no such control or object, no dialog) throws with the message the console would print.
        /// </summary>
        public static void Command(string line)
        {
            _realTime = false;
            Execute(line);
        }

        /// <summary>
        ///   The last frame's control with that text, style name, texture name or grid item ("NAME#2" for the
        ///   second), or null.
        /// </summary>
        public static DrawnControl Find(string name)
        {
            Vector2 point;
            return Locate(name, out point);
        }

        /// <summary>
        ///   The screen as printed: the scene and time, then a line per control drawn in the last frame, then the
        ///   open dialog.
        /// </summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            text.AppendFormat(CultureInfo.InvariantCulture, "== {0}  {1:0.00}s ==", Application.loadedLevelName, Time.time).AppendLine();
            foreach (var control in Drawn)
            {
                var name = control.Texture != null && control.Style != null ? control.Texture + "/" + control.Style : control.Texture ?? control.Style ?? "-";
                text.AppendFormat(CultureInfo.InvariantCulture, "{0,-9} {1,-28}", control.Kind, name);
                if (!string.IsNullOrEmpty(control.Text) && control.Kind != "TextField")
                {
                    text.Append(" \"").Append(OneLine(control.Text)).Append('"');
                }
                if (control.Items != null)
                {
                    text.Append(" [").Append(string.Join("|", control.Items.Select(OneLine))).Append(']');
                }
                if (control.Value != null)
                {
                    text.Append(" = ").Append(control.Kind == "TextField" ? "\"" + OneLine(control.Value) + "\"" : control.Value);
                }
                text.AppendFormat(CultureInfo.InvariantCulture, "  alpha {0:0.00}  {1}", control.Alpha, control.Rect).AppendLine();
            }
            var dialog = Engine.OpenDialog;
            if (dialog != null)
            {
                text.AppendFormat("Dialog \"{0}\": {1}  {2}", OneLine(dialog.Title), OneLine(dialog.Message),
                    string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]"))).AppendLine();
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        ///   Does a command and answers what to print.
        /// </summary>
        private static string Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts.Length == 0 ? "show" : parts[0].ToLowerInvariant())
            {
                case "click":
                    Tap(ClickPoint(argument));
                    break;
                case "type":
                    Input.Queue(false, Input.GuiPoint, Vector2.zero, parts.Length > 1 ? line.TrimStart().Substring(5) : string.Empty);
                    Step();
                    break;
                case "backspace":
                    Input.Queue(false, Input.GuiPoint, Vector2.zero, new string('\b', (int)Number(argument)));
                    Step();
                    break;
                case "drag":
                    Drag(argument);
                    break;
                case "object":
                    if (!Engine.Call(GameObject.Find(argument), "OnMouseUpAsButton", new object[0]))
                    {
                        throw new ArgumentException("No object " + argument + " with OnMouseUpAsButton.");
                    }
                    break;
                case "objects":
                    return Objects();
                case "dialog":
                    Engine.AnswerDialog(argument);
                    break;
                case "wait":
                    for (var frames = (int)Math.Round(Number(argument) / Time.deltaTime); frames > 0 && !Engine.QuitRequested; frames--)
                    {
                        Step();
                    }
                    break;
                case "show":
                case "quit":
                    break;
                default:
                    throw new ArgumentException("Unknown command. " + Help);
            }
            Settle();
            return Screen();
        }

        /// <summary>
        ///   "X Y" or a control's name: the point to tap (a grid item's own rect for an item name).
        /// </summary>
        private static Vector2 ClickPoint(string argument)
        {
            var numbers = argument.Split(' ');
            float x, y;
            if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                return new Vector2(x, y);
            }
            Vector2 point;
            if (Locate(argument, out point) == null)
            {
                throw new ArgumentException("No control " + argument + " on the screen.");
            }
            return point;
        }

        private static DrawnControl Locate(string name, out Vector2 point)
        {
            var nth = 1;
            var hash = name.LastIndexOf('#');
            int number;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out number) && number > 0)
            {
                nth = number;
                name = name.Substring(0, hash);
            }
            Func<string, bool> matches = s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase);
            foreach (var control in Drawn)
            {
                if ((matches(control.Text) || matches(control.Style) || matches(control.Texture)) && --nth == 0)
                {
                    point = Center(control.Rect);
                    return control;
                }
                for (var i = 0; control.Items != null && i < control.Items.Length; i++)
                {
                    if (matches(control.Items[i]) && --nth == 0)
                    {
                        point = Center(GUI.ItemRect(control, i));
                        return control;
                    }
                }
            }
            point = Vector2.zero;
            return null;
        }

        /// <summary>
        ///   A press on one frame and the release on the next, at the point.
        /// </summary>
        private static void Tap(Vector2 point)
        {
            Input.Queue(true, point, Vector2.zero, null);
            Step();
            Input.Queue(false, point, Vector2.zero, null);
            Step();
        }

        /// <summary>
        ///   One finger (and the mouse) pressed at the middle of the screen, moved by DX, DY (y up) over a few frames,
        ///   then lifted.
        /// </summary>
        private static void Drag(string argument)
        {
            var numbers = argument.Split(' ');
            if (numbers.Length != 2)
            {
                throw new ArgumentException("drag DX DY");
            }
            var delta = new Vector2(Number(numbers[0]), Number(numbers[1])) / DragFrames;
            var point = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Input.Queue(true, point, Vector2.zero, null);
            for (var i = 0; i < DragFrames; i++)
            {
                point = new Vector2(point.x + delta.x, point.y - delta.y);
                Input.Queue(true, point, delta, null);
            }
            Input.Queue(false, point, Vector2.zero, null);
            for (var i = 0; i < DragFrames + 2; i++)
            {
                Step();
            }
        }

        /// <summary>
        ///   The scene's objects with their positions, and the main camera's rotation and field of view.
        /// </summary>
        private static string Objects()
        {
            var text = new StringBuilder();
            foreach (var gameObject in Engine.Objects)
            {
                text.AppendFormat("{0,-24} {1,-12} {2}", gameObject.name, gameObject.tag, gameObject.transform.position).AppendLine();
            }
            var camera = Camera.main;
            if (camera != null)
            {
                text.AppendFormat(CultureInfo.InvariantCulture, "Camera rotation {0} fieldOfView {1:0.#}", camera.transform.eulerAngles, camera.fieldOfView).AppendLine();
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>
        ///   Steps frames until the drawn controls (fades included) stay the same for 0.6 s of game time, 4 s at most.
        /// </summary>
        private static void Settle()
        {
            var last = Signature();
            for (int frame = 0, same = 0; frame < MaxSettleFrames && same < SettledFrames && !Engine.QuitRequested; frame++)
            {
                Step();
                var now = Signature();
                same = now == last ? same + 1 : 0;
                last = now;
            }
        }

        /// <summary>
        ///   One frame; in real time it first waits for the frame's time to come.
        /// </summary>
        private static void Step()
        {
            if (_realTime)
            {
                var wait = _nextFrameAt - _clock.Elapsed.TotalSeconds;
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
                _nextFrameAt = Math.Max(_nextFrameAt, _clock.Elapsed.TotalSeconds - Time.deltaTime) + Time.deltaTime;
            }
            try
            {
                Engine.Frame();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static string Signature()
        {
            return string.Join("\n", Drawn.Select(c => string.Join("|", c.Kind, c.Style, c.Texture, c.Text, c.Value, c.Rect,
                c.Alpha.ToString("0.00", CultureInfo.InvariantCulture), c.Items == null ? null : string.Join(",", c.Items))));
        }

        private static float Number(string text)
        {
            float value;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new ArgumentException("Not a number: " + text);
            }
            return value;
        }

        private static Vector2 Center(Rect rect)
        {
            return new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
        }

        private static string OneLine(string text)
        {
            return (text ?? string.Empty).Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        #endregion Methods
    }
}
