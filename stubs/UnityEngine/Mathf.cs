// Stand-in for the engine's Mathf: the float helpers the game calls.

namespace UnityEngine
{
    /// <summary>
    ///   Float math helpers.
    /// </summary>
    public static class Mathf
    {
        #region Methods

        /// <summary>
        ///   Moves current towards target by at most maxDelta.
        /// </summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return System.Math.Abs(target - current) <= maxDelta ? target : current + System.Math.Sign(target - current) * maxDelta;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        #endregion Methods
    }
}
