// Stand-in for the engine's AnimationCurve: a value over time; the placeholder curve is constantly 1.

namespace UnityEngine
{
    /// <summary>
    ///   A curve; only blank placeholders exist here, and they are flat.
    /// </summary>
    public class AnimationCurve
    {
        #region Fields

        private readonly float _value;

        #endregion Fields

        #region Constructors

        internal AnimationCurve(float value)
        {
            _value = value;
        }

        #endregion Constructors

        #region Methods

        public float Evaluate(float time)
        {
            return _value;
        }

        #endregion Methods
    }
}
