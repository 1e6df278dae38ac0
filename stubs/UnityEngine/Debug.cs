// Stand-in for the engine's Debug: log lines on standard error.

using System;

namespace UnityEngine
{
    /// <summary>
    ///   The game's log, written to standard error.
    /// </summary>
    public static class Debug
    {
        #region Methods

        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        ///   Logs an exception with its stack trace.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        #endregion Methods
    }
}
