// Stand-in for the engine's Object: the base of objects and assets, with Instantiate, Destroy and DontDestroyOnLoad.

using System;

namespace UnityEngine
{
    /// <summary>
    ///   The base of every engine object. A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public class Object
    {
        #region Fields

        private string _name;

        /// <summary>
        ///   Set once the object is destroyed (or taken out of the world by Engine.Reset).
        /// </summary>
        internal bool Destroyed;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   The object's name; a component answers with its game object's name.
        /// </summary>
        public string name
        {
            get
            {
                var component = this as Component;
                return component != null && (object)component.gameObject != null ? component.gameObject.name : _name;
            }
            set
            {
                _name = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Clones a game object (or a component's game object, answering the clone's matching component).
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Clone(original, null, null);
        }

        /// <summary>
        ///   Clones a game object and places the clone at the position with the rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        /// <summary>
        ///   Destroys a game object or a component at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.QueueDestroy(obj);
            }
        }

        /// <summary>
        ///   Keeps the object (or the component's object) when the next scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            var gameObject = component != null ? component.gameObject : target as GameObject;
            if (gameObject != null)
            {
                gameObject.KeepOnLoad = true;
            }
        }

        private static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The object to instantiate is null.");
            }
            var component = original as Component;
            var source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                throw new ArgumentException("Only game objects and components can be instantiated here.");
            }
            var clone = source.CloneIntoScene(position, rotation);
            return component != null ? clone.Components[source.Components.IndexOf(component)] : clone;
        }

        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object)a == null || a.Destroyed;
            var bNull = (object)b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Methods
    }
}
