/*
 * Runs the local two-player match setup screen. Enter builds the opponent list from the stored
 * profiles plus a trailing Guest entry. OnGUI shows that list in an Opponent tab beside HomeCore's
 * theme section, and Next or Back set _exitFlags before starting Exit. On Next, Exit writes player
 * two's slot index and name into Prefs and loads the scene of the selected theme; on Back, it
 * returns to the Play state.
 */
using System;
using System.Collections;
using UnityEngine;

public class StateLogic_MainMenu_MatchConfig_HumanOpponent : HomeState
{
    private enum ExitFlags
    {
        None,
        Next,
        SelectP2Profile,
        Back,
    }

    private ExitFlags _exitFlags;

    private GUIButton _buttonNext;
    private GUIButton _buttonBack;
    private GUIButton _buttonsSelectPlayer2;
    private GUIButton _buttonSelectPlayer2;
    private GUIImage _selectProfile;

    private int selectedTheme = 0;

    private int selectedOption = 0;
    private string[] _options = new string[] { "Opponent", "Theme" };
    /// <summary>
    /// Filled by Enter and indexed by selectedOpponent in both OnGUI and Exit, so Enter must run
    /// before the screen is drawn.
    /// </summary>
    private string[] profiles;
    /// <summary>
    /// Grid height in pixels at 200 per entry, recomputed in Enter from the list length.
    /// </summary>
    private int profilesHeight = 200;
    private int selectedOpponent = 0;

    private GUIStyle getGlobalStyle(string name)
    {
        return HomeCore.Instance.Skin_Global.GetStyle(name);
    }

    public void Initialize()
    {
        _buttonNext = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_next_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("next"), () =>
        {
            _exitFlags = ExitFlags.Next;
            // Records the match type in Unity's PlayerPrefs before Exit runs; Exit separately sets
            // the game mode flag in Prefs.MatchOptions.
            PlayerPrefs.SetString("matchconfig.type", "human");
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _buttonBack = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_back_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("back"), () =>
        {
            _exitFlags = ExitFlags.Back;
            HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
    }

    public void OnGUI()
    {
        GUILayout.Label("Human Game", getGlobalStyle("default_header"), GUILayout.Width(1080), GUILayout.Height(300));
        selectedOption = GUILayout.SelectionGrid(selectedOption, _options, 2, getGlobalStyle("default_tabs"), GUILayout.Width(1080));
        switch (selectedOption)
        {
            case 0://show Opponent Profile Selection
                GUILayout.Space(20);
                // A single column gives each profile its own row, so the grid height grows with
                // the number of entries.
                selectedOpponent = GUILayout.SelectionGrid(selectedOpponent, profiles, 1, HomeCore.Instance.Skin_Global.GetStyle("profile"), GUILayout.Width(1080), GUILayout.Height(profilesHeight));
                GUILayout.Label("Select Opponent Profile", getGlobalStyle("default_label"), GUILayout.Width(1080), GUILayout.Height(300));
                GUILayout.Label("Players can create additional profiles in the Profiles menu from the Main Menu", getGlobalStyle("default_label_sub"), GUILayout.Width(1080), GUILayout.Height(200));

                break;
            case 1://show Themes
                GUILayout.Space(50);
                HomeCore.Instance.DrawSectionThemes();
                break;
        }
        _buttonNext.Draw();
        _buttonBack.Draw();
    }

    /// <summary>
    /// Gets all profile names from a player profile file, and adds "Guest" to the list of names as the last entry.
    /// </summary>
    /// <returns>The profile names from the user profile file with "Guest" appended as the last entry..</returns>
    public string[] GetFilteredProfilesWithGuest()
    {
        var source = Prefs.Profiles.GetFilteredProfiles;
        // One extra slot holds Guest. For example, profiles A and B give [A, B, Guest], and an
        // empty source gives just [Guest].
        string[] list = new string[source.Length+1];
        for (int i=0;i<source.Length;i++)
        {
            list[i] = source[i];
        }
        list[list.Length - 1] = "Guest";
        return list;
    }
    
    public IEnumerator Enter()
    {
        profiles = GetFilteredProfilesWithGuest();
        // Reset because the list may have changed size since the last visit; index 0 is always
        // valid, since the list holds at least Guest.
        selectedOpponent = 0;
        profilesHeight = profiles.Length * 200;
        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        HomeCore.Instance.StartCoroutine(_buttonNext.Enter());
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        // The button fade-outs start without being awaited, so the state change below happens in
        // the same frame.
        HomeCore.Instance.StartCoroutine(_buttonBack.Exit());
        HomeCore.Instance.StartCoroutine(_buttonNext.Exit());

        switch (_exitFlags)
        {
            case ExitFlags.None:
                break;
            case ExitFlags.Next:
                Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.Human);
                HomeCore.Instance.ChangeState(States_HomeMenu.Loading);
                // The choice is matched by text, so any entry reading Guest takes this branch and
                // stores slot index -1, the same value the main menu treats as no profile.
                if (profiles[selectedOpponent] == "Guest")
                {

                    //SELECT OTHER PROFILE
                    Prefs.Profiles.SetPlayer2SlotIndex(-1);
                    Prefs.Profiles.SetPlayer2Name("Guest");
                }
                else
                {
                    //SELECT OTHER PROFILE
                    Prefs.Profiles.SetPlayer2SlotIndex(Prefs.Profiles.GetProfileIndexFromName(profiles[selectedOpponent]));
                    // The slot index set just above comes from looking up the chosen name among
                    // the stored profiles, so the stored name and index refer to the same profile.
                    Prefs.Profiles.SetPlayer2Name(profiles[selectedOpponent]);
                }
                Application.LoadLevel(ThemeManager.Instance.Themes[ThemeManager.Instance.SelectedTheme].Name);
                break;
            case ExitFlags.Back:
                HomeCore.Instance.ChangeState(States_HomeMenu.Play);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        yield return new WaitForEndOfFrame();
    }

}
