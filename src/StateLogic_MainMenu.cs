/*
 * Runs the home screen's main menu as one HomeState. Initialize builds every button, toggle, image
 * and label once. Enter fades them in, OnGUI draws them on each GUI pass and copies the two mute
 * toggles into Prefs.Options, and Exit fades them out before switching state. Most buttons only
 * record a choice in _subState and start Exit as a coroutine on HomeCore. Exit reads that field
 * after its animations to pick the next States_HomeMenu value. Initialize must run before OnGUI,
 * Enter or Exit, because all three use the components it creates.
 */
using System;
using System.Collections;
using PAPIs;
using UnityEngine;
using Random = UnityEngine.Random;

public class StateLogic_MainMenu : HomeState
{
    /// <summary>
    /// The destination Exit moves to once its fade-out ends; None makes Exit leave the state
    /// unchanged.
    /// </summary>
    private enum SubStates
    {
        None,

        Play,
        Profiles,
        Store,
        HowToPlay,
        Terms,
        Exit
    }

    /// <summary>
    /// Written by the button callbacks just before they start Exit. Enter does not reset it, so it
    /// keeps the last choice until another button sets it.
    /// </summary>
    private SubStates _subState;
    
    private GUIButton _buttonPlay;
    private GUIButton _buttonProfiles;
    private GUIButton _buttonStore;
    private GUIToggle _toggleOptions;
    private GUIToggle _toggleMuteSFX;
    private GUIToggle _toggleMuteMusic;
    private GUIButton _buttonHowToPlay;
    private GUIButton _buttonTerms;
    private GUIButton _buttonQuit;
    private GUIButton _buttonMoreGames;
    private GUIButton _buttonRateUs;
    private GUILabelProperty _currentProfile;
    private GUIImage _optionsActive;
    private GUIImage _optionsInActive;

    /// <summary>
    /// Looks styles up by name in the main-menu skin held by HomeCore.
    /// </summary>
    private GUIStyle getStyle(string name)
    {
        return HomeCore.Instance.Skin_MainMenu.GetStyle(name);
    }

    public void Initialize()
    {
        // Every element takes its rectangle from HomeCore's named UI layout, so positions live
        // there, not here. Buttons that leave the menu set _subState first, because Exit reads it
        // only after its delays.
        _buttonPlay = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_play_up"), string.Empty, getStyle("play"), () =>
        {
            _subState = SubStates.Play;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        // The label fills a 1080-wide, 300-high band whose bottom sits on the Play button's top,
        // so it must be built after _buttonPlay; for example, a Play top of 900 places the label
        // from y 600 to 900.
        _currentProfile = new GUILabelProperty(new Rect(0, _buttonPlay.GetTop - 300, 1080, 300), string.Empty, HomeCore.Instance.Style_Label_Header_Default, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonProfiles = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_profiles_up"), string.Empty, getStyle("profiles"), () =>
        {
            _subState = SubStates.Profiles;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        // Store switches state at once instead of starting Exit, so this button skips the fade-out
        // sequence and never reaches Exit's Store case.
        _buttonStore = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_store_up"), string.Empty, getStyle("store"), () =>
        {
            _subState = SubStates.Store;
            HomeCore.Instance.ChangeState(States_HomeMenu.Store);
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        // Stays on the menu: it only requests content for the placement named more_games and sets
        // no sub-state.
        _buttonMoreGames = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_more_games_up"), string.Empty, getStyle("more_games"), () =>
        {
            UpsightCore.RequestContent(UpsightCore.GetPlacement("more_games"));
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonQuit = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_quit_normal"), string.Empty, getStyle("quit"), () =>
        {
            _subState = SubStates.Exit;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _toggleOptions = new GUIToggle(HomeCore.Instance.GetUIElementRect("home.mainmenu.toggles_options_toggle_active"), string.Empty, getStyle("options"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _optionsActive = new GUIImage(HomeCore.Instance.GetUIElementRect("home.images_options_active"), GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.OptionsActive);
        _optionsInActive = new GUIImage(HomeCore.Instance.GetUIElementRect("home.images_options_inactive"), GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None, HomeCore.Instance.OptionsInActive);
        _buttonHowToPlay = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_help_up"), string.Empty, getStyle("how_to_play"), () =>
        {
            _subState = SubStates.HowToPlay;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonTerms = new GUIButton(HomeCore.Instance.GetUIElementRect("home.mainmenu.buttons_terms_up"), string.Empty, getStyle("terms"), () =>
        {
            _subState = SubStates.Terms;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _toggleMuteSFX = new GUIToggle(HomeCore.Instance.GetUIElementRect("home.mainmenu.toggles_music_active"), string.Empty, getStyle("mute_sfx"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        // Both toggles start from the saved options, so the comparisons in OnGUI see no change on
        // the first pass.
        _toggleMuteSFX.Value = Prefs.Options.MuteSfx;
        _toggleMuteMusic = new GUIToggle(HomeCore.Instance.GetUIElementRect("home.mainmenu.toggles_music_active"), string.Empty, getStyle("mute_music"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _toggleMuteMusic.Value = Prefs.Options.MuteMusic;

    }

    public void OnGUI()
    {
        _currentProfile.Draw();
        _buttonPlay.Draw();
        _buttonProfiles.Draw();
        _buttonStore.Draw();
        _buttonMoreGames.Draw();
        // The options toggle works as an expander. While it is on, the active panel image and its
        // controls are drawn; while it is off, only the inactive image is drawn.
        if (_toggleOptions.Value)
        {
            _optionsActive.Draw();
            _toggleMuteSFX.Draw();
            if (Application.loadedLevelName != "Home")
            {
                _toggleMuteMusic.Draw();

            }
            _buttonHowToPlay.Draw();
        }
        else
        {
            _optionsInActive.Draw();
        }
        // Toggle changes are written to Prefs only when they differ, so unchanged frames write
        // nothing. Muting music also takes effect at once on the first AudioSource on AudioCore's
        // object, while the SFX flag is only stored here.
        if (Prefs.Options.MuteSfx != _toggleMuteSFX.Value)
        {
            Prefs.Options.MuteSfx = _toggleMuteSFX.Value;
        }
        if (Prefs.Options.MuteMusic != _toggleMuteMusic.Value)
        {
            Prefs.Options.MuteMusic = _toggleMuteMusic.Value;
            AudioCore.Instance.GetComponents<AudioSource>()[0].mute = Prefs.Options.MuteMusic;
        }
        // Drawn after the panel contents, so the toggle renders on top of the options image.
        _toggleOptions.Draw();
        _buttonQuit.Draw();


    }

    /// <summary>
    /// Clears the after-match flag, then staggers the fade-ins. The label, the options panel parts
    /// and Play start together, then Profiles, Store, More Games, Options and Quit each follow 0.1
    /// s apart, so Quit starts at about 0.5 s. Each Enter runs as its own coroutine on HomeCore, so
    /// this method never waits for any of them to finish.
    /// </summary>
    public IEnumerator Enter()
    {
        Prefs.MatchOptions.IsAfterMatchFlag = false;
        //select profile based on what player last played as
        int p1index = Prefs.Profiles.GetPlayer1SlotIndex();
        // A slot index of -1 means no player-one profile is stored, so the label reads Guest.
        string name = p1index == -1 ? "Guest" : Prefs.Profiles.Slots.GetName(Prefs.Profiles.GetPlayer1SlotIndex());
        _currentProfile.Text = name;
        HomeCore.Instance.StartCoroutine(_currentProfile.Enter());
        HomeCore.Instance.StartCoroutine(_optionsActive.Enter());
        HomeCore.Instance.StartCoroutine(_optionsInActive.Enter());
        HomeCore.Instance.StartCoroutine(_toggleMuteSFX.Enter());
        HomeCore.Instance.StartCoroutine(_toggleMuteMusic.Enter());
        HomeCore.Instance.StartCoroutine(_buttonHowToPlay.Enter());
        HomeCore.Instance.StartCoroutine(_buttonTerms.Enter());
        HomeCore.Instance.StartCoroutine(_buttonPlay.Enter());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonProfiles.Enter());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonStore.Enter());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonMoreGames.Enter());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_toggleOptions.Enter());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonQuit.Enter());
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Mirrors Enter's order and timing, then waits another 0.5 s so the last fade can play before
    /// the state changes. With five 0.1 s gaps, the switch happens about 1 s after Exit starts.
    /// </summary>
    public IEnumerator Exit()
    {
        HomeCore.Instance.StartCoroutine(_currentProfile.Exit());
        HomeCore.Instance.StartCoroutine(_toggleMuteSFX.Exit());
        HomeCore.Instance.StartCoroutine(_toggleMuteMusic.Exit());
        HomeCore.Instance.StartCoroutine(_buttonHowToPlay.Exit());
        HomeCore.Instance.StartCoroutine(_buttonTerms.Exit());
        HomeCore.Instance.StartCoroutine(_optionsActive.Exit());
        HomeCore.Instance.StartCoroutine(_optionsInActive.Exit());
        HomeCore.Instance.StartCoroutine(_buttonPlay.Exit());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonProfiles.Exit());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonStore.Exit());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonMoreGames.Exit());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_toggleOptions.Exit());
        yield return new WaitForSeconds(.1f);
        HomeCore.Instance.StartCoroutine(_buttonQuit.Exit());
        yield return new WaitForSeconds(.5f);

        // Maps the recorded choice to the matching home state. None leaves the state as it is, and
        // a value outside the enum throws.
        switch(_subState)
        {
            case SubStates.None:
                break;
            case SubStates.Play:
                HomeCore.Instance.ChangeState(States_HomeMenu.Play);
                break;
            case SubStates.Profiles:
                HomeCore.Instance.ChangeState(States_HomeMenu.Profiles);
                break;
            case SubStates.Store:
                HomeCore.Instance.ChangeState(States_HomeMenu.Store);
                break;
            case SubStates.HowToPlay:
                HomeCore.Instance.ChangeState(States_HomeMenu.HowToPlay);
                break;
            case SubStates.Terms:
                HomeCore.Instance.ChangeState(States_HomeMenu.Terms);
                break;
            case SubStates.Exit:
                HomeCore.Instance.ChangeState(States_HomeMenu.Exit);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        yield return new WaitForEndOfFrame();
    }
}
