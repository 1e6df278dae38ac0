// Stand-in for the engine's Random: random numbers in a range.

namespace UnityEngine
{
    /// <summary>
    ///   Random numbers shared by the whole game.
    /// </summary>
    public static class Random
    {
        #region Fields

        private static readonly System.Random _random = new System.Random();

        #endregion Fields

        #region Methods

        /// <summary>
        ///   An int from min (inclusive) to max (exclusive); min when the range is empty.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        #endregion Methods
    }
}
