// Stand-in for the Android plug-in's rate prompt: a native dialog asking to rate the app.

using UnityEngine;

/// <summary>
///   Opens a dialog with "Rate", "Later" and "No"; when it is answered, dispatches "complete" on the next
///   frame with RATED, REMIND or DECLINED (an AndroidDialogResult as an int).
/// </summary>
public class AndroidRateUsPopUp : EventDispatcherBase
{
    #region Fields

    private static readonly string[] Buttons = { "Rate", "Later", "No" };
    private static readonly AndroidDialogResult[] Results = { AndroidDialogResult.RATED, AndroidDialogResult.REMIND, AndroidDialogResult.DECLINED };

    private string _url;

    #endregion Fields

    #region Methods

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        var popup = new AndroidRateUsPopUp();
        popup._url = url;
        Engine.ShowDialog(title, message, Buttons, popup.OnAnswer);
        return popup;
    }

    private void OnAnswer(int button)
    {
        var result = Results[button];
        if (result == AndroidDialogResult.RATED)
        {
            // A device opens the store page here; there is none to open.
            Debug.Log("Rate: open " + _url);
        }
        Engine.Post(() => dispatch("complete", (int)result));
    }

    #endregion Methods
}
