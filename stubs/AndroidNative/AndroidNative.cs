// Stand-in for the Android plug-in's native calls: the plain dialog.

using UnityEngine;

/// <summary>
///   Native calls of the plug-in.
/// </summary>
public static class AndroidNative
{
    #region Methods

    /// <summary>
    ///   Shows a dialog with an "Ok" button; its answer is not reported.
    /// </summary>
    public static void showDialog(string title, string message)
    {
        Engine.ShowDialog(title, message, new[] { "Ok" }, button => { });
    }

    #endregion Methods
}
