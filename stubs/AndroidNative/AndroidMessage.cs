// Stand-in for the Android plug-in's message popup: a native dialog with one button.

using UnityEngine;

/// <summary>
///   Opens a dialog with an "Ok" button; when it is answered, dispatches "complete" with
///   AndroidDialogResult.CLOSED (as an int) on the next frame.
/// </summary>
public class AndroidMessage : EventDispatcherBase
{
    #region Methods

    public static AndroidMessage Create(string title, string message)
    {
        var popup = new AndroidMessage();
        Engine.ShowDialog(title, message, new[] { "Ok" }, popup.OnAnswer);
        return popup;
    }

    private void OnAnswer(int button)
    {
        Engine.Post(() => dispatch("complete", (int)AndroidDialogResult.CLOSED));
    }

    #endregion Methods
}
