/*
 * Shows a quit-confirmation dialog made of a header image and Yes/No buttons, which fade in and
 * out one after another through coroutines started on HomeCore. Initialize must run before OnGUI
 * or Enter, because it builds the components they use. Each button stores its choice in _subState
 * and starts Exit. After the fade-out sequence, Exit either quits the application or returns to
 * the main menu. Enter may also open a rate-us popup, and the popup's result is written back to
 * preferences when it completes.
 */
using System;
using System.Collections;
using UnityEngine;

public class StateLogic_ExitConfirm : HomeState
{
    /// <summary>
    /// Set only by the button callbacks; while it is still None, Exit fades the dialog out without
    /// quitting or changing state.
    /// </summary>
    private SubStates _subState;
    private GUIButton _buttonYes;
    private GUIButton _buttonNo;
    private GUIImage _imageAreYouSure;

    private enum SubStates
    {
        None,
        Yes,
        No
    }

    private static string rateText = "If you enjoy playing Talterio, please take a moment to rate it. Thanks for your support!";
    private static string rateUrl = "market://details?id=com.SybeDex.Talterio";


    public void Initialize()
    {
        _buttonYes = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_yes_up"), string.Empty,
            HomeCore.Instance.Skin_Global.GetStyle("yes"), () =>
            {
                _subState = SubStates.Yes;
                HomeCore.Instance.StartCoroutine(Exit());
            }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _buttonNo = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_no_up"), string.Empty,
            HomeCore.Instance.Skin_Global.GetStyle("no"), () =>
            {
                _subState = SubStates.No;
                HomeCore.Instance.StartCoroutine(Exit());
            }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _imageAreYouSure = new GUIImage(HomeCore.Instance.GetUIElementRect("home.images_quit header"),
            GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.QuitConfirm);
    }

    public void OnGUI()
    {
        _buttonYes.Draw();
        _buttonNo.Draw();
        _imageAreYouSure.Draw();
    }

    public IEnumerator Enter()
    {
        // The popup opens only while the stored flag is REMIND; OnRatePopUpClose stays attached
        // until the popup raises "complete".
        if (Prefs.Native.GetRateFlag() == AndroidDialogResult.REMIND)
        {
            AndroidRateUsPopUp rate = AndroidRateUsPopUp.Create("Rate Us", rateText, rateUrl);
            rate.addEventListener("complete", OnRatePopUpClose);
        }
        // Each Enter runs as its own coroutine, so the waits only stagger the start times: header
        // at 0 s, Yes at about 0.2 s, No at about 0.4 s.
        HomeCore.Instance.StartCoroutine(_imageAreYouSure.Enter());
        yield return new WaitForSeconds(0.2f);
        HomeCore.Instance.StartCoroutine(_buttonYes.Enter());
        yield return new WaitForSeconds(0.2f);
        HomeCore.Instance.StartCoroutine(_buttonNo.Enter());
    }

    public IEnumerator Exit()
    {
        HomeCore.Instance.StartCoroutine(_imageAreYouSure.Exit());
        yield return new WaitForSeconds(0.2f);
        HomeCore.Instance.StartCoroutine(_buttonYes.Exit());
        yield return new WaitForSeconds(0.2f);
        HomeCore.Instance.StartCoroutine(_buttonNo.Exit());
        // The choice is acted on as soon as the No button's fade-out is started, not after it
        // finishes.
        switch (_subState)
        {
            case SubStates.None:
                break;
            case SubStates.Yes:
                Application.Quit();
                break;
            case SubStates.No:
                HomeCore.Instance.ChangeState(States_HomeMenu.Main);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnRatePopUpClose(CEvent e)
    {
        // Detaches the handler from the popup that raised the event, then casts e.data through int
        // to a dialog result and saves it as the flag Enter compares with REMIND.
        AndroidRateUsPopUp rate = (object)e.dispatcher as AndroidRateUsPopUp;
        rate.removeEventListener("complete", OnRatePopUpClose);
        Prefs.Native.SetRateFlag((AndroidDialogResult)(int)e.data);
    }
}
