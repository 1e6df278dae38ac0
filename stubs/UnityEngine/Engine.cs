// Stand-in for the engine's player loop: the scene world, the frame loop with the scripts' life cycle, scene
// loading, messages by name and the open plug-in dialog.

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    ///   Runs the game a frame at a time. A built scene's objects get Awake and OnEnable once all are created;
    ///   Start runs before a behaviour's first Update. A frame: posted actions, input, Start, Update, coroutines,
    ///   OnGUI, end-of-frame coroutines, destroyed objects, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        #region Fields

        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly ConcurrentQueue<Action> _posted = new ConcurrentQueue<Action>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>
        ///   The scene's objects in the order they were created.
        /// </summary>
        internal static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>
        ///   Running coroutines in the order they were started.
        /// </summary>
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>
        ///   True while a scene builder runs: life cycle calls wait until the whole scene is there.
        /// </summary>
        internal static bool Building;

        /// <summary>
        ///   Frames run since the last Reset.
        /// </summary>
        internal static long FrameCount;

        /// <summary>
        ///   True during the end-of-frame pass.
        /// </summary>
        internal static bool InEndPass;

        /// <summary>
        ///   The scene Application.LoadLevel asked for, loaded at the end of the frame.
        /// </summary>
        internal static string PendingLevel;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   The plug-in dialog on screen, or null.
        /// </summary>
        public static Dialog OpenDialog { get; private set; }

        /// <summary>
        ///   Set by Application.Quit.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Registers the builder of a scene: it creates the objects the scene file would hold.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>
        ///   Builds the scene now (objects, placeholders, Awake, OnEnable); Start runs on the first Frame.
        /// </summary>
        public static void Start(string sceneName)
        {
            Build(sceneName);
        }

        /// <summary>
        ///   Runs one frame.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Now = FrameCount * (double)Time.deltaTime;
            RunPosted();
            Input.NextFrame();
            GUI.BeginFrame();
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => b.Awoken && !b.Started && b.enabled && !b.Destroyed))
            {
                behaviour.Started = true;
                Invoke(behaviour, "Start", null);
            }
            foreach (var behaviour in behaviours.Where(b => b.Started && b.enabled && !b.Destroyed))
            {
                Invoke(behaviour, "Update", null);
            }
            RunCoroutines();
            foreach (var behaviour in behaviours.Where(b => FindMethod(b.GetType(), "OnGUI") != null))
            {
                if (behaviour.Started && behaviour.enabled && !behaviour.Destroyed)
                {
                    GUI.BeginCall();
                    Invoke(behaviour, "OnGUI", null);
                }
            }
            GUI.EndFrame();
            InEndPass = true;
            RunCoroutines();
            InEndPass = false;
            DestroyQueued();
            if (PendingLevel != null)
            {
                var level = PendingLevel;
                PendingLevel = null;
                foreach (var gameObject in Objects.Where(o => !o.KeepOnLoad).ToArray())
                {
                    DestroyNow(gameObject, true);
                }
                Build(level);
            }
        }

        /// <summary>
        ///   An empty world: everything goes without callbacks; coroutines, posted actions, input, time, GUI records,
        ///   the dialog, the quit flag and the scene name are cleared. Scenes stay registered; PlayerPrefs are read again.
        /// </summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects.ToArray())
            {
                DestroyNow(gameObject, false);
            }
            Objects.Clear();
            Coroutines.Clear();
            Action dropped;
            while (_posted.TryDequeue(out dropped))
            {
            }
            _destroyQueue.Clear();
            PendingLevel = null;
            Building = false;
            InEndPass = false;
            FrameCount = 0;
            Time.Now = 0;
            Input.Reset();
            GUI.Reset();
            OpenDialog = null;
            QuitRequested = false;
            Application.loadedLevelName = null;
            Application.ResetReachability();
            AudioSource.ClipsPlayedAtPoint.Clear();
            PlayerPrefs.Reload();
        }

        /// <summary>
        ///   Runs the action on the main thread at the start of the next frame (safe from any thread).
        /// </summary>
        public static void Post(Action action)
        {
            _posted.Enqueue(action);
        }

        /// <summary>
        ///   Calls the method (any visibility) on every enabled behaviour of every scene object that has it.
        /// </summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var behaviour in Behaviours().Where(b => b.enabled))
            {
                if (!behaviour.Destroyed)
                {
                    Invoke(behaviour, method, args);
                }
            }
        }

        /// <summary>
        ///   Calls the method on every behaviour of the object that has it; false if none has it.
        /// </summary>
        public static bool Call(GameObject target, string method, object[] args)
        {
            if (target == null)
            {
                return false;
            }
            var called = false;
            foreach (var behaviour in target.Components.OfType<MonoBehaviour>().ToArray())
            {
                called |= Invoke(behaviour, method, args);
            }
            return called;
        }

        /// <summary>
        ///   An object outside the scene, with the components, to be instantiated: it is not found and has no life cycle.
        /// </summary>
        public static GameObject Prefab(string name, string tag, params Type[] components)
        {
            var prefab = new GameObject(name, false, true) { tag = tag ?? "Untagged" };
            foreach (var type in components)
            {
                prefab.AddComponent(type);
            }
            return prefab;
        }

        /// <summary>
        ///   Opens a plug-in dialog (replacing the open one); onAnswer gets the index of the button chosen.
        /// </summary>
        public static void ShowDialog(string title, string message, string[] buttons, Action<int> onAnswer)
        {
            OpenDialog = new Dialog(title, message, buttons, onAnswer);
        }

        /// <summary>
        ///   Closes the open dialog with that button (case-insensitive) and reports it.
        /// </summary>
        public static void AnswerDialog(string button)
        {
            var dialog = OpenDialog;
            if (dialog == null)
            {
                throw new InvalidOperationException("No dialog is open.");
            }
            var index = Array.FindIndex(dialog.Buttons, b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                throw new ArgumentException("The dialog has no button " + button + ".");
            }
            OpenDialog = null;
            try
            {
                dialog.OnAnswer?.Invoke(index);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        ///   Awake, then OnEnable if enabled, for a component that has just come into the scene.
        /// </summary>
        internal static void Awaken(Component component)
        {
            if (component.Awoken || component.Destroyed)
            {
                return;
            }
            component.Awoken = true;
            var behaviour = component as MonoBehaviour;
            if (behaviour == null)
            {
                return;
            }
            Invoke(behaviour, "Awake", null);
            if (behaviour.enabled && !behaviour.Destroyed)
            {
                behaviour.EnableCalled = true;
                Invoke(behaviour, "OnEnable", null);
            }
        }

        /// <summary>
        ///   OnEnable or OnDisable after Behaviour.enabled changed on an awake behaviour.
        /// </summary>
        internal static void EnabledChanged(Behaviour behaviour)
        {
            var script = behaviour as MonoBehaviour;
            if (script == null || !script.Awoken || script.Destroyed || script.EnableCalled == script.enabled)
            {
                return;
            }
            script.EnableCalled = script.enabled;
            Invoke(script, script.enabled ? "OnEnable" : "OnDisable", null);
        }

        internal static void QueueDestroy(Object target)
        {
            if (!_destroyQueue.Contains(target))
            {
                _destroyQueue.Add(target);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in Coroutines.Where(c => ReferenceEquals(c.Owner, owner)))
            {
                coroutine.Stop();
            }
        }

        private static void Build(string name)
        {
            Action build;
            if (!_scenes.TryGetValue(name, out build))
            {
                Debug.LogError("No scene is registered as " + name);
                return;
            }
            Application.loadedLevelName = name;
            var first = Objects.Count;
            Building = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Building = false;
            }
            var created = Objects.Skip(first).ToArray();
            foreach (var component in created.SelectMany(o => o.Components))
            {
                AddPlaceholders(component);
            }
            foreach (var gameObject in created)
            {
                foreach (var component in gameObject.Components.ToArray())
                {
                    Awaken(component);
                }
            }
        }

        /// <summary>
        ///   Missing art is a blank placeholder: every null public field of an asset type gets one named after the
        ///   field (textures 150x150, curves constantly 1).
        /// </summary>
        private static void AddPlaceholders(Component component)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null)
                {
                    continue;
                }
                var type = field.FieldType;
                object placeholder = null;
                if (type == typeof(Texture2D) || type == typeof(Texture))
                {
                    placeholder = new Texture2D(150, 150) { name = field.Name };
                }
                else if (type == typeof(GUISkin))
                {
                    placeholder = new GUISkin { name = field.Name };
                }
                else if (type == typeof(GUIStyle))
                {
                    placeholder = new GUIStyle(field.Name);
                }
                else if (type == typeof(AnimationCurve))
                {
                    placeholder = new AnimationCurve(1f);
                }
                else if (type == typeof(AudioClip))
                {
                    placeholder = new AudioClip { name = field.Name };
                }
                if (placeholder != null)
                {
                    field.SetValue(component, placeholder);
                }
            }
        }

        /// <summary>
        ///   The scripts of the scene's objects, as they are now.
        /// </summary>
        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.ToArray().SelectMany(o => o.Components.OfType<MonoBehaviour>().ToArray()).ToList();
        }

        private static void RunPosted()
        {
            var count = _posted.Count;
            Action action;
            while (count-- > 0 && _posted.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        ///   Resumes the coroutines whose wait is over in this pass (the main one or the end-of-frame one).
        /// </summary>
        private static void RunCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine.Ready(InEndPass))
                {
                    coroutine.Resume();
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        private static void DestroyQueued()
        {
            while (_destroyQueue.Count > 0)
            {
                var batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (var target in batch)
                {
                    DestroyNow(target, true);
                }
            }
        }

        /// <summary>
        ///   Takes an object (with its components) or a component out of the world; with callbacks, OnDisable and
        ///   OnDestroy run first. Its coroutines stop.
        /// </summary>
        private static void DestroyNow(Object target, bool callbacks)
        {
            if (target.Destroyed)
            {
                return;
            }
            var gameObject = target as GameObject;
            var components = gameObject != null ? gameObject.Components.ToArray() : new[] { (Component)target };
            foreach (var component in components)
            {
                var behaviour = component as MonoBehaviour;
                if (callbacks && behaviour != null && behaviour.EnableCalled)
                {
                    behaviour.EnableCalled = false;
                    Invoke(behaviour, "OnDisable", null);
                }
                if (callbacks && behaviour != null && behaviour.Awoken)
                {
                    Invoke(behaviour, "OnDestroy", null);
                }
                if (behaviour != null)
                {
                    StopCoroutines(behaviour);
                }
                component.Destroyed = true;
            }
            if (gameObject != null)
            {
                gameObject.Destroyed = true;
                Objects.Remove(gameObject);
            }
            else
            {
                ((Component)target).gameObject.Components.Remove((Component)target);
            }
        }

        /// <summary>
        ///   Calls a message on a script if its type has it; a coroutine it answers is started. Exceptions are logged.
        /// </summary>
        private static bool Invoke(MonoBehaviour target, string name, object[] args)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                var result = method.Invoke(target, Arguments(method, args));
                var routine = result as IEnumerator;
                if (routine != null)
                {
                    target.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>
        ///   The arguments fitted to the parameters: missing ones default, extra ones dropped, numbers converted.
        /// </summary>
        private static object[] Arguments(MethodInfo method, object[] args)
        {
            var parameters = method.GetParameters();
            var fitted = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                var arg = args != null && i < args.Length ? args[i] : null;
                if (arg == null)
                {
                    fitted[i] = type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                else if (!type.IsInstanceOfType(arg) && arg is IConvertible && type.IsPrimitive)
                {
                    fitted[i] = Convert.ChangeType(arg, type);
                }
                else
                {
                    fitted[i] = arg;
                }
            }
            return fitted;
        }

        /// <summary>
        ///   The script's own method of that name (any visibility, declared below MonoBehaviour), cached per type.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo method;
            lock (_methods)
            {
                if (_methods.TryGetValue(key, out method))
                {
                    return method;
                }
            }
            const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name);
            }
            lock (_methods)
            {
                _methods[key] = method;
            }
            return method;
        }

        #endregion Methods
    }
}
