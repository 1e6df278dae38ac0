/*
 * Runs the computer-opponent match setup screen. OnGUI shows two tabs: an Easy/Hard difficulty
 * choice and HomeCore's theme section. The Next and Back buttons record an ExitFlags value before
 * starting Exit. Exit then either stores the AI match settings and loads the scene of the selected
 * theme, or returns to the Play state.
 */
using System;
using System.Collections;
using PAPIs;
using UnityEngine;

public class StateLogic_MainMenu_MatchConfig_AIOpponent : HomeState
{
    /// <summary>
    /// Pool of display names for the opponent; Exit picks one at random for each match.
    /// </summary>
    private string[] _AINames = new string[] { "Inferno", "Growl", "Hex", "Xena", "Fawn", "Eve", "Amee", "Aeon" };

    private enum ExitFlags
    {
        None,
        Next,
        Back,
    }

    private ExitFlags _exitFlags;

    private GUIButton _buttonNext;
    private GUIButton _buttonBack;
    

    private int selectedOption = 0;
    /// <summary>
    /// Index into _difficulty as returned by the selection grid, where 0 is Easy and 1 is Hard; it
    /// is stored unchanged in Prefs.MatchOptions.AIDifficulty.
    /// </summary>
    private int _selectedDifficulty = 0;
    private string[] _options = new string[] {"AI Settings", "Theme"};

    private string[] _difficulty = new string[] {"Easy", "Hard"};

    private GUIStyle getGlobalStyle(string name)
    {
        return HomeCore.Instance.Skin_Global.GetStyle(name);
    }

    public void Initialize()
    {
        _buttonNext = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_next_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("next"), () =>
        {
            _exitFlags = ExitFlags.Next;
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


        GUILayout.Label("Computer Game", getGlobalStyle("default_header"), GUILayout.Width(1080), GUILayout.Height(300));
        selectedOption = GUILayout.SelectionGrid(selectedOption, _options, 2, getGlobalStyle("default_tabs"),GUILayout.Width(1080));


        // selectedOption is the tab index from the two-column grid above, so only 0 and 1 occur.
        switch (selectedOption)
        {
            case 0: //show ai settings
                GUILayout.Space(50);
                GUILayout.Label("Difficulty", getGlobalStyle("theme_header"), GUILayout.Width(1080), GUILayout.Height(100));
                GUILayout.Space(20);
                _selectedDifficulty = GUILayout.SelectionGrid(_selectedDifficulty, _difficulty, 2, getGlobalStyle("default_selection"), GUILayout.Width(1080));
                break;
            case 1:  //show theme options
                GUILayout.Space(50); 
                HomeCore.Instance.DrawSectionThemes();
                break;
        }
        _buttonNext.Draw();
        _buttonBack.Draw();
    }

    public IEnumerator Enter()
    {
        // Starts the grid at the saved difficulty, so reopening the screen shows the last choice.
        _selectedDifficulty = Prefs.MatchOptions.AIDifficulty;
        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        HomeCore.Instance.StartCoroutine(_buttonNext.Enter());

        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        switch (_exitFlags)
        {
            case ExitFlags.None:
                break;
            case ExitFlags.Next:
                Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.AI);
                // Random.Range with int arguments excludes the upper bound, so the index runs from
                // 0 to 7 across the eight names.
                Prefs.Profiles.SetPlayer2Name(_AINames[UnityEngine.Random.Range(0, _AINames.Length)]);
                HomeCore.Instance.ChangeState(States_HomeMenu.Loading);
                Prefs.MatchOptions.AIDifficulty = _selectedDifficulty;
                // The scene name comes from the theme chosen in the Theme tab, so every setting
                // above must be in Prefs before this load.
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
