// Stand-in for the engine's Screen: the screen size from GAME_SCREEN.

using System;

namespace UnityEngine
{
    /// <summary>
    ///   The screen size in pixels, "WxH" from GAME_SCREEN, 1080x1920 if unset.
    /// </summary>
    public static class Screen
    {
        #region Properties

        public static int width
        {
            get { return Size(0, 1080); }
        }

        public static int height
        {
            get { return Size(1, 1920); }
        }

        #endregion Properties

        #region Methods

        private static int Size(int index, int fallback)
        {
            var parts = (Environment.GetEnvironmentVariable("GAME_SCREEN") ?? string.Empty).ToLowerInvariant().Split('x');
            int value;
            return parts.Length == 2 && int.TryParse(parts[index], out value) && value > 0 ? value : fallback;
        }

        #endregion Methods
    }
}
