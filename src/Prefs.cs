using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///   The saved settings, purchases, match options and profiles. Every value lives in PlayerPrefs
///   under a lowercase dotted key and is written to disk at once, so it survives a restart.
/// </summary>
public static class Prefs
{
    #region Nested Types

    /// <summary>
    ///   Values the app hands to its plug-ins.
    /// </summary>
    public static class App
    {
        /// <summary>
        ///   The licence key handed to the billing plug-in's loadStore.
        /// </summary>
        public const string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    }

    /// <summary>
    ///   What the player owns and whether the store warning was accepted.
    /// </summary>
    public static class Store
    {
        /// <summary>
        ///   The themes the player owns.
        /// </summary>
        public static class Themes
        {
            public static bool Soccer
            {
                get { return GetBool("store.themes.soccer"); }
                set { SetBool("store.themes.soccer", value); }
            }
        }

        public static bool AdRemovalBought
        {
            get { return GetBool("store.adremoval"); }
            set { SetBool("store.adremoval", value); }
        }

        public static bool OnlinePlay
        {
            get { return GetBool("store.onlineplay"); }
            set { SetBool("store.onlineplay", value); }
        }

        public static bool StoreTermsAccepted
        {
            get { return GetBool("store.termsaccepted"); }
            set { SetBool("store.termsaccepted", value); }
        }
    }

    /// <summary>
    ///   The sound and camera options.
    /// </summary>
    public static class Options
    {
        public static bool MuteSfx
        {
            get { return GetBool("options.mutesfx"); }
            set { SetBool("options.mutesfx", value); }
        }

        public static bool MuteMusic
        {
            get { return GetBool("options.mutemusic"); }
            set { SetBool("options.mutemusic", value); }
        }

        public static bool InvertCam
        {
            get { return GetBool("options.invertcam"); }
            set { SetBool("options.invertcam", value); }
        }

        public static bool EnableAICam
        {
            get { return GetBool("options.enableaicam"); }
            set { SetBool("options.enableaicam", value); }
        }
    }

    /// <summary>
    ///   The options of the next match.
    /// </summary>
    public static class MatchOptions
    {
        private const string GameModeKey = "matchconfig.type";

        /// <summary>
        ///   The computer's level: 0 Easy, 1 Hard.
        /// </summary>
        public static int AIDifficulty
        {
            get { return PlayerPrefs.GetInt("matchconfig.aidifficulty"); }
            set { SetInt("matchconfig.aidifficulty", value); }
        }

        /// <summary>
        ///   True when the home scene opens after a match, so it skips the title.
        /// </summary>
        public static bool IsAfterMatchFlag
        {
            get { return GetBool("matchconfig.aftermatch"); }
            set { SetBool("matchconfig.aftermatch", value); }
        }

        /// <summary>
        ///   Stores the mode's name under "matchconfig.type".
        /// </summary>
        public static void SetGameModeFlag(Flags_GameMode mode)
        {
            SetString(GameModeKey, mode.ToString());
        }

        /// <summary>
        ///   The stored mode, read case-insensitively (the human setup writes "human"); None when
        ///   nothing or no known mode is stored.
        /// </summary>
        public static Flags_GameMode GetGameModeFlag()
        {
            Flags_GameMode mode;
            return Enum.TryParse(PlayerPrefs.GetString(GameModeKey), true, out mode) ? mode : Flags_GameMode.None;
        }
    }

    /// <summary>
    ///   Three profile slots and who plays as player 1 and player 2.
    /// </summary>
    public static class Profiles
    {
        /// <summary>
        ///   The number of profile slots.
        /// </summary>
        public const int SlotCount = 3;

        /// <summary>
        ///   The name the profile list shows for an empty slot.
        /// </summary>
        public const string EmptySlotName = "Empty Slot";

        /// <summary>
        ///   Each slot's name and statistics.
        /// </summary>
        public static class Slots
        {
            #region Methods

            public static string GetName(int slot)
            {
                return PlayerPrefs.GetString(Key(slot, "name"));
            }

            public static bool GetIsEmpty(int slot)
            {
                return string.IsNullOrEmpty(GetName(slot));
            }

            public static int GetRoundsPlayed(int slot) { return PlayerPrefs.GetInt(Key(slot, "roundsplayed")); }
            public static int GetRoundsWon(int slot) { return PlayerPrefs.GetInt(Key(slot, "roundswon")); }
            public static int GetRoundsLost(int slot) { return PlayerPrefs.GetInt(Key(slot, "roundslost")); }
            public static int GetMatchesPlayed(int slot) { return PlayerPrefs.GetInt(Key(slot, "matchesplayed")); }
            public static int GetMatchesWon(int slot) { return PlayerPrefs.GetInt(Key(slot, "matcheswon")); }
            public static int GetMatchesLost(int slot) { return PlayerPrefs.GetInt(Key(slot, "matcheslost")); }
            public static int GetTotalLines(int slot) { return PlayerPrefs.GetInt(Key(slot, "lines")); }

            public static void AddRoundPlayed(int slot) { Add(slot, "roundsplayed"); }
            public static void AddRoundWon(int slot) { Add(slot, "roundswon"); }
            public static void AddRoundLost(int slot) { Add(slot, "roundslost"); }
            public static void AddMatchesPlayed(int slot) { Add(slot, "matchesplayed"); }
            public static void AddMatchWon(int slot) { Add(slot, "matcheswon"); }
            public static void AddMatchLost(int slot) { Add(slot, "matcheslost"); }
            public static void AddLine(int slot) { Add(slot, "lines"); }

            /// <summary>
            ///   Removes the slot's name and statistics.
            /// </summary>
            internal static void Clear(int slot)
            {
                foreach (var value in new[] { "name", "roundsplayed", "roundswon", "roundslost", "matchesplayed", "matcheswon", "matcheslost", "lines" })
                {
                    PlayerPrefs.DeleteKey(Key(slot, value));
                }
                PlayerPrefs.Save();
            }

            internal static void SetName(int slot, string name)
            {
                SetString(Key(slot, "name"), name);
            }

            private static void Add(int slot, string value)
            {
                SetInt(Key(slot, value), PlayerPrefs.GetInt(Key(slot, value)) + 1);
            }

            private static string Key(int slot, string value)
            {
                return "profiles.slot" + slot + "." + value;
            }

            #endregion Methods
        }

        #region Properties

        /// <summary>
        ///   A name for each slot, with EmptySlotName for an empty one.
        /// </summary>
        public static string[] GetAllProfileNames
        {
            get
            {
                var names = new string[SlotCount];
                for (var slot = 0; slot < SlotCount; slot++)
                {
                    names[slot] = Slots.GetIsEmpty(slot) ? EmptySlotName : Slots.GetName(slot);
                }
                return names;
            }
        }

        /// <summary>
        ///   The names of the filled slots, in slot order.
        /// </summary>
        public static string[] GetFilteredProfiles
        {
            get
            {
                var names = new List<string>();
                for (var slot = 0; slot < SlotCount; slot++)
                {
                    if (!Slots.GetIsEmpty(slot))
                    {
                        names.Add(Slots.GetName(slot));
                    }
                }
                return names.ToArray();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Creates a profile with fresh statistics in the slot.
        /// </summary>
        public static void NewProfile(int slot, string name)
        {
            Slots.Clear(slot);
            Slots.SetName(slot, name);
        }

        /// <summary>
        ///   Empties the slot and its statistics.
        /// </summary>
        public static void ClearProfile(int slot)
        {
            Slots.Clear(slot);
        }

        /// <summary>
        ///   True when a filled slot has this name.
        /// </summary>
        public static bool ProfileExist(string name)
        {
            return GetProfileIndexFromName(name) != -1;
        }

        /// <summary>
        ///   The filled slot with this name, or -1.
        /// </summary>
        public static int GetProfileIndexFromName(string name)
        {
            for (var slot = 0; slot < SlotCount; slot++)
            {
                if (!Slots.GetIsEmpty(slot) && Slots.GetName(slot) == name)
                {
                    return slot;
                }
            }
            return -1;
        }

        public static int GetPlayer1SlotIndex() { return GetInt("profiles.player1.slot", -1); }
        public static void SetPlayer1SlotIndex(int slot) { SetInt("profiles.player1.slot", slot); }
        public static string GetPlayer1Name() { return GetString("profiles.player1.name", "Guest"); }
        public static void SetPlayer1Name(string name) { SetString("profiles.player1.name", name); }

        public static int GetPlayer2SlotIndex() { return GetInt("profiles.player2.slot", -1); }
        public static void SetPlayer2SlotIndex(int slot) { SetInt("profiles.player2.slot", slot); }
        public static string GetPlayer2Name() { return GetString("profiles.player2.name", "Guest"); }
        public static void SetPlayer2Name(string name) { SetString("profiles.player2.name", name); }

        #endregion Methods
    }

    /// <summary>
    ///   The answers given to the platform's own prompts.
    /// </summary>
    public static class Native
    {
        /// <summary>
        ///   The answer to the rate prompt; REMIND until the player answers otherwise.
        /// </summary>
        public static AndroidDialogResult GetRateFlag()
        {
            return (AndroidDialogResult)GetInt("native.rateflag", (int)AndroidDialogResult.REMIND);
        }

        public static void SetRateFlag(AndroidDialogResult result)
        {
            SetInt("native.rateflag", (int)result);
        }
    }

    #endregion Nested Types

    #region Private Methods

    private static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    private static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
    }

    private static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    private static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
    }

    private static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    #endregion Private Methods
}
