// Stand-in for the engine's Camera: the view's field of view; nothing is rendered.

namespace UnityEngine
{
    /// <summary>
    ///   A camera; main is the one on the object tagged MainCamera.
    /// </summary>
    public class Camera : Behaviour
    {
        #region Properties

        public static Camera main
        {
            get
            {
                var holder = GameObject.FindGameObjectWithTag("MainCamera");
                return holder == null ? null : holder.GetComponent<Camera>();
            }
        }

        public float fieldOfView { get; set; } = 60f;

        #endregion Properties
    }
}
