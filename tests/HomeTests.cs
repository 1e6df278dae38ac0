/*
 * Drives the home scene from Start through ConsolePlayer commands and checks the menu state in
 * Global.States, the controls that get drawn (found by label or name), the saved Prefs and effects
 * such as click sounds, dialogs and the loaded level. A click at 540 960 hits the middle of the
 * default 1080x1920 screen. Each test begins with its own empty prefs file, so any profile, theme
 * or option a test needs is written to Prefs before ToMainMenu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
///   The home menu jobs, driven from the start through the console player.
/// </summary>
public class HomeTests : GameTest
{
    [Fact]
    public void TitleTakesTapOnlyAfterOneSecondAndShowsGuest()
    {
        Start();
        Assert.NotNull(Find("Logo"));
        // A tap at once is ignored: the title stays until a second of game time has passed.
        Do("click 540 960");
        Assert.Equal(States_HomeMenu.Title, Global.States.CurHomeMenuState);

        Do("wait 1", "click 540 960");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
        // With no profile chosen, player 1 is shown as Guest.
        Assert.NotNull(Find("Guest"));
    }

    [Fact]
    public void MuteSfxIsSavedAcrossRestartAndSilencesClicks()
    {
        ToMainMenu();
        Do("click options", "click mute_sfx");
        Assert.True(Prefs.Options.MuteSfx);

        // Reset and re-registering act as a restart; GAME_PREFS_FILE still names the same file, so
        // the saved mute must come back from it.
        Engine.Reset();
        Program.RegisterScenes();
        ToMainMenu();
        // The first AudioSource on HomeCore is counted as the click sound, and its PlayCount
        // before the clicks is the baseline.
        var clickSound = HomeCore.Instance.GetComponents<AudioSource>()[0];
        var plays = clickSound.PlayCount;
        Do("click options");
        Assert.Equal("True", Find("mute_sfx").Value);
        Do("click how_to_play", "click help_close");
        // Clicks made while muted, options included, leave the count unchanged.
        Assert.Equal(plays, clickSound.PlayCount);

        Do("click mute_sfx", "click how_to_play");
        Assert.False(Prefs.Options.MuteSfx);
        // Once unmuted, the mute_sfx and how_to_play clicks together add exactly one play.
        Assert.Equal(plays + 1, clickSound.PlayCount);
    }

    [Fact]
    public void HowToPlayClosesBackToMainMenu()
    {
        ToMainMenu();
        Do("click options", "click how_to_play");
        Assert.Equal(States_HomeMenu.HowToPlay, Global.States.CurHomeMenuState);
        Do("click help_close");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void TermsBackReturnsToMainMenu()
    {
        ToMainMenu();
        // The Terms state is set directly rather than by a click, then show is run, as Start does,
        // before back is looked up.
        HomeCore.Instance.ChangeState(States_HomeMenu.Terms);
        Do("show", "click back");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void QuitAsksToRateWhileRemindThenNoReturnsAndYesEnds()
    {
        ToMainMenu();
        Do("click quit");
        Assert.NotNull(Engine.OpenDialog);
        // Rate is picked in the dialog and no then dismisses the quit prompt; the rate flag is
        // left as RATED.
        Do("dialog Rate", "click no");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
        Assert.Equal(AndroidDialogResult.RATED, Prefs.Native.GetRateFlag());

        // Once rated, quitting brings no rate dialog, and yes ends the app.
        Do("click quit");
        Assert.Null(Engine.OpenDialog);
        Do("click yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void ProfileIsCreatedShownDeletedAndChosenAsPlayerOne()
    {
        ToMainMenu();
        // backspace 7 clears the seven characters of the Name... placeholder before Ann is typed.
        Do("click profiles", "click Name...", "backspace 7", "type Ann", "click create");
        Assert.NotNull(Find("Ann"));
        Assert.NotNull(Find("Rounds Played"));

        Do("click back");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
        Assert.NotNull(Find("Ann"));
        // The new profile went into slot 0 and became player 1.
        Assert.Equal(0, Prefs.Profiles.GetPlayer1SlotIndex());

        Do("click profiles", "click delete");
        Assert.Null(Find("Ann"));
        // After deleting, play_as_guest brings back the Guest label.
        Do("click play_as_guest");
        Assert.NotNull(Find("Guest"));
    }

    [Fact]
    public void ProfileScreenRefusesEmptyAndExistingNames()
    {
        Prefs.Profiles.NewProfile(0, "Ann");
        ToMainMenu();
        Do("click profiles");
        // The control labelled Ann lists every slot's name; the first entry that is not Ann is
        // another slot to pick.
        var emptySlot = Find("Ann").Items.ToList().FindIndex(name => name != "Ann");
        Do("click " + Find("Ann").Items[emptySlot], "click Name...", "backspace 7");
        Assert.NotNull(Find("Name Empty!"));
        // With the field cleared the error shows and create is not drawn; typing the taken name
        // Ann below does the same.
        Assert.Null(Find("create"));

        Do("type Ann");
        Assert.NotNull(Find("Name Already Exist!"));
        Assert.Null(Find("create"));
    }

    [Fact]
    public void PlayMenuKeepsOnlineLockedAndGoesBack()
    {
        ToMainMenu();
        Do("click play");
        Assert.NotNull(Find("human"));
        Assert.NotNull(Find("ai"));
        Assert.NotNull(Find("wifi"));
        Do("click online");
        // Online stays locked: a dialog titled Online Play opens and the state remains Play.
        Assert.Equal("Online Play", Engine.OpenDialog.Title);
        Assert.Equal(States_HomeMenu.Play, Global.States.CurHomeMenuState);

        // The dialog is closed with its first button before back is clicked.
        Do("dialog " + Engine.OpenDialog.Buttons[0], "click back");
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void HumanSetupLoadsTheChosenThemeWithTheChosenOpponent()
    {
        // Bob in slot 1 is the opponent to pick, and owning the Soccer theme lets theme_soccer be
        // chosen.
        Prefs.Profiles.NewProfile(1, "Bob");
        Prefs.Store.Themes.Soccer = true;
        ToMainMenu();
        Do("click play", "click human");
        // Player 1 is still Guest, as only slot 1 holds a profile.
        Assert.NotNull(Find("Guest"));
        Do("click Bob", "click Theme", "click theme_soccer", "click next");
        Assert.Equal("Soccer", Application.loadedLevelName);
        Assert.Equal("Bob", Prefs.Profiles.GetPlayer2Name());
        Assert.Equal(1, Prefs.Profiles.GetPlayer2SlotIndex());
        Assert.Equal(Flags_GameMode.Human, Global.Flags.CurGameModeFlag);
    }

    [Fact]
    public void ComputerSetupStoresDifficultyAndNamesTheComputer()
    {
        ToMainMenu();
        Do("click play", "click ai", "click Hard", "click next");
        Assert.Equal("Default", Application.loadedLevelName);
        // Hard is stored as difficulty 1.
        Assert.Equal(1, Prefs.MatchOptions.AIDifficulty);
        // The computer's name may be any of these eight.
        Assert.Contains(Prefs.Profiles.GetPlayer2Name(), new[] { "Inferno", "Growl", "Hex", "Xena", "Fawn", "Eve", "Amee", "Aeon" });
        Assert.Equal(Flags_GameMode.AI, Global.Flags.CurGameModeFlag);
        Assert.NotNull(Find("start"));
    }
}
