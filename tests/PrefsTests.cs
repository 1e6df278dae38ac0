/*
 * Checks the saved profiles, match options and settings: profile slots and their stats, the game
 * mode stored as a string under matchconfig.type, and values kept across a reload.
 */
using UnityEngine;
using Xunit;

/// <summary>
///   The rules of the saved profiles, match options and settings.
/// </summary>
public class PrefsTests : GameTest
{
    [Fact]
    public void ProfilesAreCreatedInSlotsFoundByNameAndClearedWithTheirStats()
    {
        // With only slot 1 filled, the other slots report Empty Slot, which both the filtered list
        // and ProfileExist leave out.
        Prefs.Profiles.NewProfile(1, "Ann");
        Assert.Equal(new[] { "Empty Slot", "Ann", "Empty Slot" }, Prefs.Profiles.GetAllProfileNames);
        Assert.Equal(new[] { "Ann" }, Prefs.Profiles.GetFilteredProfiles);
        Assert.True(Prefs.Profiles.ProfileExist("Ann"));
        Assert.False(Prefs.Profiles.ProfileExist("Empty Slot"));
        Assert.Equal(1, Prefs.Profiles.GetProfileIndexFromName("Ann"));

        Prefs.Profiles.Slots.AddRoundWon(1);
        Prefs.Profiles.Slots.AddLine(1);
        // Clearing removes the name and the stats, so a new profile in the same slot starts at
        // zero rounds won and zero lines.
        Prefs.Profiles.ClearProfile(1);
        Assert.True(Prefs.Profiles.Slots.GetIsEmpty(1));
        Assert.Equal(-1, Prefs.Profiles.GetProfileIndexFromName("Ann"));

        Prefs.Profiles.NewProfile(1, "Bob");
        Assert.Equal(0, Prefs.Profiles.Slots.GetRoundsWon(1));
        Assert.Equal(0, Prefs.Profiles.Slots.GetTotalLines(1));
    }

    [Fact]
    public void GameModeRoundTripsThroughTheMatchType()
    {
        Assert.Equal(Flags_GameMode.None, Prefs.MatchOptions.GetGameModeFlag());

        Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.Wifi);
        Assert.Equal("Wifi", PlayerPrefs.GetString("matchconfig.type"));
        Assert.Equal("wifi", MatchCore.MatchType.ToLower());

        // The lower-case value written directly still reads back as Human.
        PlayerPrefs.SetString("matchconfig.type", "human");
        Assert.Equal(Flags_GameMode.Human, Prefs.MatchOptions.GetGameModeFlag());
    }

    [Fact]
    public void SettingsSurviveAReloadOfPlayerPrefs()
    {
        Assert.Equal(AndroidDialogResult.REMIND, Prefs.Native.GetRateFlag());
        Assert.Equal("Guest", Prefs.Profiles.GetPlayer2Name());

        Prefs.Options.MuteSfx = true;
        Prefs.Options.EnableAICam = true;
        Prefs.Store.Themes.Soccer = true;
        Prefs.MatchOptions.AIDifficulty = 1;
        Prefs.Native.SetRateFlag(AndroidDialogResult.NO);
        Prefs.Profiles.SetPlayer2Name("Bob");
        // Reset reloads from PlayerPrefs, so each value asserted after it comes from storage;
        // MuteMusic keeps its default.
        Engine.Reset();

        Assert.True(Prefs.Options.MuteSfx);
        Assert.False(Prefs.Options.MuteMusic);
        Assert.True(Prefs.Options.EnableAICam);
        Assert.True(Prefs.Store.Themes.Soccer);
        Assert.Equal(1, Prefs.MatchOptions.AIDifficulty);
        Assert.Equal(AndroidDialogResult.NO, Prefs.Native.GetRateFlag());
        Assert.Equal("Bob", Prefs.Profiles.GetPlayer2Name());
    }
}
