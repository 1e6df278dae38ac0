/*
 * Shows a help screen made of a background label and a close button, both styled from the
 * main-menu skin. Initialize reads both rects and must run before OnGUI. Pressing close starts
 * Exit, which waits half a second and then switches HomeCore back to the main menu.
 */
using System.Collections;
using UnityEngine;

public class StateLogic_HowToPlay : HomeState
{
    private GUIImage _underConstruction;
    private GUIButton _buttonBack;

    /// <summary>
    /// Filled in Initialize and drawn every OnGUI as an empty label with the "help_back" style.
    /// </summary>
    Rect imageBack;
    
    public void OnGUI()
    {
        GUI.Label(imageBack, string.Empty, HomeCore.Instance.Skin_MainMenu.GetStyle("help_back"));
        _buttonBack.Draw();
    }

    private GUIStyle getStyle(string name)
    {
        return HomeCore.Instance.Skin_MainMenu.GetStyle(name);
    }

    public void Initialize()
    {
        imageBack = HomeCore.Instance.GetUIElementRect("home.help.images_how_to_play");

        _buttonBack = new GUIButton(HomeCore.Instance.GetUIElementRect("home.help.buttons_help_close_up"), string.Empty,
            HomeCore.Instance.Skin_MainMenu.GetStyle("help_close"), () => HomeCore.Instance.StartCoroutine(Exit()), GUIComponent.EffectFlags.Fade,
            GUIComponent.EffectFlags.Fade);
    }

    public IEnumerator Enter()
    {
        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        // This half-second pause is the only delay before ChangeState; this method does not start
        // the button's own Exit.
        yield return new WaitForSeconds(0.5f);
        HomeCore.Instance.ChangeState(States_HomeMenu.Main);
        yield return new WaitForEndOfFrame();
    }
}
