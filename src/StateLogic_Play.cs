/*
 * Runs the play-with menu: a header and five buttons fade in one after another, and on a choice
 * fade out the same way before the home menu moves to the chosen next state. Initialize builds
 * every element and must run before OnGUI, Enter or Exit, since they all dereference the fields it
 * assigns. Each button callback records its choice in _subState and then starts Exit on HomeCore,
 * so Exit reads that choice only after its fade-out delays. Online play is gated on a store
 * unlock.
 */
using System;
using System.Collections;
using UnityEngine;

public class StateLogic_Play : HomeState
{
    private enum ExitFlags
    {
        None,
        HumanOpponent,
        AIOppenent,
        WifiOppenent,
        OnlineOpponent,
        Back
    }

    /// <summary>
    /// Choice recorded by a button callback just before Exit starts; Exit's closing switch reads it
    /// to pick the next state. Left at None, Exit fades the menu out but changes no state.
    /// </summary>
    private ExitFlags _subState;
    private GUIImage _guiMainMenuHeader;
    private GUIButton _buttonHumanOpponent;
    private GUIButton _buttonAIOppenent;
    private GUIButton _buttonWifiOppenent;
    private GUIButton _buttonOnlineOpponent;
    private GUIButton _buttonBack;
    
    
    public void Initialize()
    {
        // Every rect comes from a named layout entry on HomeCore, and every element uses a fade
        // both when entering and when exiting.
        _guiMainMenuHeader = new GUIImage(HomeCore.Instance.GetUIElementRect("home.playmenu.images_play_with_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.PlayHeader);
        _buttonHumanOpponent = new GUIButton(HomeCore.Instance.GetUIElementRect("home.playmenu.buttons_human_up"), string.Empty, HomeCore.Instance.Skin_PlayMenu.GetStyle("human"), delegate
        {
            _subState = ExitFlags.HumanOpponent; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonAIOppenent = new GUIButton(HomeCore.Instance.GetUIElementRect("home.playmenu.buttons_computer_up"), string.Empty, HomeCore.Instance.Skin_PlayMenu.GetStyle("ai"), delegate
        {
            _subState = ExitFlags.AIOppenent; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonWifiOppenent = new GUIButton(HomeCore.Instance.GetUIElementRect("home.playmenu.buttons_wifi_up"), string.Empty, HomeCore.Instance.Skin_PlayMenu.GetStyle("wifi"), delegate
        {
            _subState = ExitFlags.WifiOppenent; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonOnlineOpponent = new GUIButton(HomeCore.Instance.GetUIElementRect("home.playmenu.buttons_online_up"), string.Empty, HomeCore.Instance.Skin_PlayMenu.GetStyle("online"), delegate
        {
            // Without the store unlock the callback only shows a message, leaving _subState
            // untouched and starting no exit, so the menu stays usable.
            if (!Prefs.Store.OnlinePlay)
            {
                AndroidMessage.Create("Online Play", "Unlock this feature in the Store from the Main Menu");
            }
            else
            {
                _subState = ExitFlags.OnlineOpponent; HomeCore.Instance.StartCoroutine(Exit());
            }
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonBack = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_back_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("back"), delegate
        {
            _subState = ExitFlags.Back; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
    }

    public void OnGUI()
    {
        _guiMainMenuHeader.Draw();
        _buttonHumanOpponent.Draw();
        _buttonAIOppenent.Draw();
        _buttonWifiOppenent.Draw();
        _buttonOnlineOpponent.Draw();
        _buttonBack.Draw();
    }

    /// <summary>
    /// Starts each element's fade-in 0.1 s after the previous one, from header down to back. The
    /// element coroutines are not awaited, so this enumerator finishes about 0.6 s after it starts
    /// (six 0.1 s waits) while the last fades may still be running.
    /// </summary>
    public IEnumerator Enter()
    {
        HomeCore.Instance.StartCoroutine(_guiMainMenuHeader.Enter());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonHumanOpponent.Enter());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonAIOppenent.Enter());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonWifiOppenent.Enter());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonOnlineOpponent.Enter());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Mirrors Enter: starts each fade-out 0.1 s apart, then waits 0.1 s more, so the state change
    /// happens about 0.6 s after Exit begins. The element Exit coroutines run on their own and are
    /// not awaited before the switch.
    /// </summary>
    public IEnumerator Exit()
    {
        HomeCore.Instance.StartCoroutine(_guiMainMenuHeader.Exit());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonHumanOpponent.Exit());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonAIOppenent.Exit());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonWifiOppenent.Exit());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonOnlineOpponent.Exit());
        yield return new WaitForSeconds(0.1f);

        HomeCore.Instance.StartCoroutine(_buttonBack.Exit());
        yield return new WaitForSeconds(0.1f);
        
        switch (_subState)
        {
            // None falls through with no state change, so the menu is left faded out.
            case ExitFlags.None:
                break;
            case ExitFlags.HumanOpponent:
                HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigHumanOpponent);
                break;
            case ExitFlags.AIOppenent:
                HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigAIOppenont);
                break;                
            case ExitFlags.WifiOppenent:
                HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigWifiOpponent);
                break;
            case ExitFlags.OnlineOpponent:
                HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigOnlineOpponent);
                break;
            case ExitFlags.Back:
                HomeCore.Instance.ChangeState(States_HomeMenu.Main);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        // The end-of-frame yield runs after the state change has been requested.
        yield return new WaitForEndOfFrame();
    }
}
