// Stand-in for the engine's GameObject: a named, tagged holder of components in the scene.

using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    ///   An object of the scene with its components; the first component is always its Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        #region Fields

        /// <summary>
        ///   The components in the order they were added.
        /// </summary>
        internal readonly List<Component> Components = new List<Component>();

        /// <summary>
        ///   False for prefabs: objects outside the scene that are only there to be instantiated.
        /// </summary>
        internal readonly bool InScene;

        /// <summary>
        ///   Set by DontDestroyOnLoad.
        /// </summary>
        internal bool KeepOnLoad;

        #endregion Fields

        #region Constructors

        /// <summary>
        ///   Creates an object with a Transform in the scene.
        /// </summary>
        public GameObject(string name)
            : this(name, true, true)
        {
        }

        internal GameObject(string name, bool inScene, bool withTransform)
        {
            this.name = name;
            InScene = inScene;
            tag = "Untagged";
            if (withTransform)
            {
                transform = AddComponent<Transform>();
            }
            if (inScene)
            {
                Engine.Objects.Add(this);
            }
        }

        #endregion Constructors

        #region Properties

        public string tag { get; set; }

        public Transform transform { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   The active scene object with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>
        ///   The first scene object with that tag, or null.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Objects.FirstOrDefault(o => o.tag == tag);
        }

        /// <summary>
        ///   Every scene object with that tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Objects.Where(o => o.tag == tag).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        ///   Adds a component; in a live scene its Awake and OnEnable run at once, Start before its first Update.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            Components.Add(component);
            if (InScene && !Engine.Building)
            {
                Engine.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        /// <summary>
        ///   A copy of this object in the scene: same tag, shallow copies of the components, named "name(Clone)".
        /// </summary>
        internal GameObject CloneIntoScene(Vector3? position, Quaternion? rotation)
        {
            var clone = new GameObject(name + "(Clone)", true, false) { tag = tag };
            foreach (var component in Components)
            {
                var copy = component.CopyFor(clone);
                clone.Components.Add(copy);
                if (copy is Transform)
                {
                    clone.transform = (Transform)copy;
                }
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            if (!Engine.Building)
            {
                foreach (var component in clone.Components.ToArray())
                {
                    Engine.Awaken(component);
                }
            }
            return clone;
        }

        #endregion Methods
    }
}
