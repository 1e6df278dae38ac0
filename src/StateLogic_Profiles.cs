/*
 * Runs the profile screen: a selection grid of saved profile slots, with a name field and create
 * button when the selected slot is empty, or a stats panel and delete button when it is filled.
 * Every read and write goes through Prefs.Profiles by slot index, using the grid's SelectedIndex.
 * Enter refreshes the slot names and preselects the stored player1 slot, where -1 means none and
 * maps to slot 0. Exit stores the player1 slot and name for the button that started it, then
 * returns to the main menu. Initialize must run first, because every other method dereferences its
 * fields.
 */
using System;
using System.Collections;
using UnityEngine;

public class StateLogic_Profiles : HomeState
{
    private enum SubStates
    {
        None,
        Back,
        PlayAsGuest,
    }
    
    /// <summary>
    /// Set by the back or guest callback just before Exit starts; Exit reads it after its delay to
    /// decide what player1 becomes.
    /// </summary>
    private SubStates _subState;
    private GUIButton _back;
    private GUIButton _playAsGuest;
    private GUIImage _header;
    private GUIImage _selectProfile;
    private GUIImage _profilesContainer;
    private GUIImage _statsContainer;
    /// <summary>
    /// Holds one entry per profile slot; its SelectedIndex is the slot that create, delete, the
    /// stats labels and Exit all use.
    /// </summary>
    private GUISelectionGrid _profiles;
    private GUIButton _delete;
    private GUIButton _create;
    /// <summary>
    /// Name field; OnGUI checks its text on every call against empty and existing names before it
    /// offers the create button.
    /// </summary>
    private GUITextField _text;
    /// <summary>
    /// One label reused for both name errors: OnGUI sets its text before each draw. It shares the
    /// create button's rect, so it appears in that spot whenever create is hidden.
    /// </summary>
    private GUILabelProperty _errorTextEmpty;
    
    /// <summary>
    /// Labels ending in P are fixed captions in a left column at x 80, width 600. Those ending in S
    /// are value cells at x 700, width 300, on the same rows, and OnGUI fills their text.
    /// </summary>
    private GUILabelProperty _guiLabelRoundsPlayedP;
    private GUILabelProperty _guiLabelRoundsWinsLosesP;
    private GUILabelProperty _guiLabelMatchesPlayedP;
    private GUILabelProperty _guiLabelMatchesWinsLosesP;
    private GUILabelProperty _guiLabelTotalLinesP;
    private GUILabelProperty _guiLabelRoundsPlayedS;
    private GUILabelProperty _guiLabelRoundsWinsLosesS;
    private GUILabelProperty _guiLabelMatchesPlayedS;
    private GUILabelProperty _guiLabelMatchesWinsLosesS;
    private GUILabelProperty _guiLabelTotalLinesS;

    public void Initialize()
    {
        _back = new GUIButton(HomeCore.Instance.GetUIElementRect("global.images_back_up"), string.Empty, HomeCore.Instance.Skin_Global.GetStyle("back"), delegate
        {
            _subState = SubStates.Back; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        
        _playAsGuest = new GUIButton(HomeCore.Instance.GetUIElementRect("home.profiles.buttons_Play_as_guest_up"), string.Empty, HomeCore.Instance.Skin_Profiles.GetStyle("play_as_guest"), delegate
        {
            _subState = SubStates.PlayAsGuest; HomeCore.Instance.StartCoroutine(Exit());
        }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        
        _header = new GUIImage(HomeCore.Instance.GetUIElementRect("home.profiles.images_profiles_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProfilesHeader);
        _selectProfile = new GUIImage(HomeCore.Instance.GetUIElementRect("home.profiles.images_select_profile_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProfilesSelectProfile);
        _profilesContainer = new GUIImage(HomeCore.Instance.GetUIElementRect("home.profiles.images_profile_placeholder"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.ProfilesContainer);
        // Starts with a single empty entry; Enter replaces the list with the real slot names.
        _profiles = new GUISelectionGrid(HomeCore.Instance.GetUIElementRect("home.profiles.images_profile_placeholder"),new[]{""},0,1,HomeCore.Instance.Skin_Profiles.GetStyle("profile"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _statsContainer = new GUIImage(HomeCore.Instance.GetUIElementRect("home.profiles.images_Stats_placeholder"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, HomeCore.Instance.StatsContainer);
        _delete = new GUIButton(HomeCore.Instance.GetUIElementRect("home.profiles.buttons_delete_profile_up"), string.Empty, HomeCore.Instance.Skin_Profiles.GetStyle("delete"), 
            delegate
            {
                // Clears the selected slot and refreshes the grid. The slot now reads as empty, so
                // the next OnGUI call switches to the name-field branch.
                Prefs.Profiles.ClearProfile(_profiles.SelectedIndex);
                _profiles.RefreshStrings(Prefs.Profiles.GetAllProfileNames);
                _text.Text = "Name...";
                //Reset player1 slot key
                Prefs.Profiles.SetPlayer1SlotIndex(-1);
            }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _create = new GUIButton(HomeCore.Instance.GetUIElementRect("home.profiles.buttons_create_profile_up"), string.Empty, HomeCore.Instance.Skin_Profiles.GetStyle("create"), 
            delegate
            {
                // Writes the typed name into the selected slot. OnGUI draws this button only after
                // the name has passed its empty and duplicate checks.
                Prefs.Profiles.NewProfile(_profiles.SelectedIndex, _text.Text);
                _profiles.RefreshStrings(Prefs.Profiles.GetAllProfileNames);
                // The field goes back to the placeholder, which is real text rather than a hint,
                // so it passes the empty check in OnGUI.
                _text.Text = "Name...";
            }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _errorTextEmpty = new GUILabelProperty(HomeCore.Instance.GetUIElementRect("home.profiles.buttons_create_profile_up"), string.Empty,
            HomeCore.Instance.Style_ErrorString, GUIComponent.EffectFlags.None, GUIComponent.EffectFlags.None);
        
        _text = new GUITextField(HomeCore.Instance.GetUIElementRect("home.profiles.images_enter_profile_name_field"),"Name...",HomeCore.Instance.Skin_Profiles.GetStyle("profile_name"),GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        // Rows sit about 83 units apart, from y 980 down to y 1312.
        _guiLabelRoundsPlayedP = new GUILabelProperty(new Rect(80, 980, 600, 80), "Rounds Played", HomeCore.Instance.StylePropertyPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelRoundsWinsLosesP = new GUILabelProperty(new Rect(80, 1062, 600, 80), "Rounds Won/Lost", HomeCore.Instance.StylePropertyPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelMatchesPlayedP = new GUILabelProperty(new Rect(80, 1145, 600, 80), "Matches Played", HomeCore.Instance.StylePropertyPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelMatchesWinsLosesP = new GUILabelProperty(new Rect(80, 1228, 600, 80), "Matches Won/Lost", HomeCore.Instance.StylePropertyPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelTotalLinesP = new GUILabelProperty(new Rect(80, 1312, 600, 80), "Total Lines", HomeCore.Instance.StylePropertyPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _guiLabelRoundsPlayedS = new GUILabelProperty(new Rect(700, 980, 300, 80), string.Empty, HomeCore.Instance.StylePropertySufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelRoundsWinsLosesS = new GUILabelProperty(new Rect(700, 1062, 300, 80), string.Empty, HomeCore.Instance.StylePropertySufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelMatchesPlayedS = new GUILabelProperty(new Rect(700, 1145, 300, 80), string.Empty, HomeCore.Instance.StylePropertySufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelMatchesWinsLosesS = new GUILabelProperty(new Rect(700, 1228, 300, 80), string.Empty, HomeCore.Instance.StylePropertySufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        _guiLabelTotalLinesS = new GUILabelProperty(new Rect(700, 1312, 300, 80), string.Empty, HomeCore.Instance.StylePropertySufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

    }

    /// <summary>
    /// Play as guest is drawn in both branches. The stat values are rebuilt from Prefs on every
    /// call, so a create or delete shows on the next call without any other refresh.
    /// </summary>
    public void OnGUI()
    {
        _playAsGuest.Draw();
        _header.Draw();
        _selectProfile.Draw();
        _profilesContainer.Draw();
        _profiles.Draw();
        // Empty slot: show the name field plus either one error or the create button. Filled slot:
        // show stats, delete and back, so back is only offered while a filled profile is selected.
        if(Prefs.Profiles.Slots.GetIsEmpty(_profiles.SelectedIndex)) {
            _text.Draw();
            if (string.IsNullOrEmpty(_text.Text)){
                _errorTextEmpty.Text = "Name Empty!";
                _errorTextEmpty.Draw();   
            } else if (Prefs.Profiles.ProfileExist(_text.Text)){
                _errorTextEmpty.Text = "Name Already Exist!";
                _errorTextEmpty.Draw();   
            } else {
                _create.Draw();
            }
        }
        else {
            _back.Draw();
            _statsContainer.Draw();
            _guiLabelRoundsPlayedP.Draw();
            _guiLabelRoundsWinsLosesP.Draw();
            _guiLabelMatchesPlayedP.Draw();
            _guiLabelMatchesWinsLosesP.Draw();
            _guiLabelTotalLinesP.Draw();
            _guiLabelRoundsPlayedS.Text = Prefs.Profiles.Slots.GetRoundsPlayed(_profiles.SelectedIndex).ToString(); _guiLabelRoundsPlayedS.Draw();
            // Won and lost counts are joined as won/lost; for example, 7 won and 3 lost gives 7/3.
            _guiLabelRoundsWinsLosesS.Text = string.Format("{0}/{1}",Prefs.Profiles.Slots.GetRoundsWon(_profiles.SelectedIndex), Prefs.Profiles.Slots.GetRoundsLost(_profiles.SelectedIndex)); _guiLabelRoundsWinsLosesS.Draw();
            _guiLabelMatchesPlayedS.Text = Prefs.Profiles.Slots.GetMatchesPlayed(_profiles.SelectedIndex).ToString(); _guiLabelMatchesPlayedS.Draw();
            _guiLabelMatchesWinsLosesS.Text = string.Format("{0}/{1}",Prefs.Profiles.Slots.GetMatchesWon(_profiles.SelectedIndex), Prefs.Profiles.Slots.GetMatchesLost(_profiles.SelectedIndex)); _guiLabelMatchesWinsLosesS.Draw();
            _guiLabelTotalLinesS.Text = Prefs.Profiles.Slots.GetTotalLines(_profiles.SelectedIndex).ToString(); _guiLabelTotalLinesS.Draw();
            _delete.Draw();
        }
    }

    public IEnumerator Enter()
    {
        // The grid is refreshed before the selection is set. A stored -1 selects slot 0; any other
        // stored value selects that slot.
        _profiles.RefreshStrings(Prefs.Profiles.GetAllProfileNames);
        //Grab player1 slot key
        _profiles.SelectedIndex = Prefs.Profiles.GetPlayer1SlotIndex() == -1 ? 0 :Prefs.Profiles.GetPlayer1SlotIndex();
        
        // All fade-ins start in the same frame, unlike the staggered play menu, and the enumerator
        // waits only until the end of the frame.
        HomeCore.Instance.StartCoroutine(_back.Enter());
        HomeCore.Instance.StartCoroutine(_playAsGuest.Enter());
        
        HomeCore.Instance.StartCoroutine(_header.Enter());
        HomeCore.Instance.StartCoroutine(_selectProfile.Enter());
        HomeCore.Instance.StartCoroutine(_profilesContainer.Enter());
        HomeCore.Instance.StartCoroutine(_profiles.Enter());
        HomeCore.Instance.StartCoroutine(_statsContainer.Enter());
        HomeCore.Instance.StartCoroutine(_delete.Enter());
        HomeCore.Instance.StartCoroutine(_create.Enter());
        HomeCore.Instance.StartCoroutine(_text.Enter());
        HomeCore.Instance.StartCoroutine(_errorTextEmpty.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelRoundsPlayedP.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelRoundsWinsLosesP.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelMatchesPlayedP.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelMatchesWinsLosesP.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelTotalLinesP.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelRoundsPlayedS.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelRoundsWinsLosesS.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelMatchesPlayedS.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelMatchesWinsLosesS.Enter());
        HomeCore.Instance.StartCoroutine(_guiLabelTotalLinesS.Enter());
        
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        // Starts these fade-outs together, then waits 0.1 s before applying the recorded choice.
        HomeCore.Instance.StartCoroutine(_back.Exit());
        HomeCore.Instance.StartCoroutine(_playAsGuest.Exit());
        
        HomeCore.Instance.StartCoroutine(_header.Exit());
        HomeCore.Instance.StartCoroutine(_selectProfile.Exit());
        HomeCore.Instance.StartCoroutine(_profilesContainer.Exit());
        HomeCore.Instance.StartCoroutine(_profiles.Exit());
        HomeCore.Instance.StartCoroutine(_statsContainer.Exit());
        HomeCore.Instance.StartCoroutine(_delete.Exit());
        HomeCore.Instance.StartCoroutine(_create.Exit());
        HomeCore.Instance.StartCoroutine(_text.Exit());
        HomeCore.Instance.StartCoroutine(_errorTextEmpty.Exit());
        yield return new WaitForSeconds(0.1f);

        switch (_subState)
        {
            case SubStates.None:
                break;
            case SubStates.Back:

                // The selected slot index and the grid's name at that index become player1, so the
                // next Enter preselects this slot.
                Prefs.Profiles.SetPlayer1SlotIndex(_profiles.SelectedIndex);
                Prefs.Profiles.SetPlayer1Name(_profiles.Strings[_profiles.SelectedIndex]);
                HomeCore.Instance.ChangeState(States_HomeMenu.Main);
                break;
            case SubStates.PlayAsGuest:
                // Guest sets the slot to -1, so the next Enter selects slot 0, and names player1
                // Guest.
                Prefs.Profiles.SetPlayer1SlotIndex(-1);
                Prefs.Profiles.SetPlayer1Name("Guest");
                HomeCore.Instance.ChangeState(States_HomeMenu.Main);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        yield return new WaitForEndOfFrame();
    }
}
