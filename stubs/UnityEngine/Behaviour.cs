// Stand-in for the engine's Behaviour: a component that can be enabled and disabled.

namespace UnityEngine
{
    /// <summary>
    ///   A component with an enabled flag; a disabled behaviour gets no Update or OnGUI.
    /// </summary>
    public class Behaviour : Component
    {
        #region Fields

        private bool _enabled = true;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   Switching it calls OnEnable or OnDisable once the behaviour is awake.
        /// </summary>
        public bool enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        #endregion Properties
    }
}
