using UnityEngine;

/// <summary>
///   The game state shared by the home and match scenes: the current player and mode, the screen
///   states, the GUI matrices and the network flags. Plain statics, so they live as long as the
///   program and are not saved.
/// </summary>
public static class Global
{
    #region Nested Types

    /// <summary>
    ///   Whose turn it is and which kind of match is played.
    /// </summary>
    public static class Flags
    {
        /// <summary>
        ///   The player whose turn it is.
        /// </summary>
        public static Flags_Players CurPlayer;

        /// <summary>
        ///   The mode of the current match, set by MatchCore from the stored match type.
        /// </summary>
        public static Flags_GameMode CurGameModeFlag;
    }

    /// <summary>
    ///   The screen each scene shows.
    /// </summary>
    public static class States
    {
        /// <summary>
        ///   The home scene's screen, set by HomeCore.ChangeState.
        /// </summary>
        public static States_HomeMenu CurHomeMenuState;

        /// <summary>
        ///   The match scene's screen, set by MatchCore.ChangeState.
        /// </summary>
        public static States_GameMatch CurGameMatchState;
    }

    #endregion Nested Types

    #region Fields

    /// <summary>
    ///   GUI.matrix as it was before any scaling.
    /// </summary>
    public static Matrix4x4 GUIDefaultMatrix4X4;

    /// <summary>
    ///   Maps the 1080x1920 layout onto the screen.
    /// </summary>
    public static Matrix4x4 ScalingMatrix;

    /// <summary>
    ///   True on screens 1080 pixels wide or narrower.
    /// </summary>
    public static bool UIScaled;

    /// <summary>
    ///   True while the device has a network route, polled by HomeCore.
    /// </summary>
    public static bool InternetAvailable;

    /// <summary>
    ///   True while the host waits for the other side to leave its results screen.
    /// </summary>
    public static bool WaitingForClient;

    /// <summary>
    ///   True while the joined side waits for the host to leave its results screen.
    /// </summary>
    public static bool WaitingForServer;

    #endregion Fields
}
