/// <summary>
/// States of the Play Services connection
/// </summary>
public enum GPConnectionState
{
    /// <summary>
    /// This member is declared first without a value, so it is 0 and the default of any field of
    /// this enum. The members after it are numbered implicitly, so reordering them changes their
    /// values.
    /// </summary>
    STATE_UNCONFIGURED,
	
	/// <summary>
	///  When disconnected
	/// </summary>
    STATE_DISCONNECTED,
	
	/// <summary>
	///  SDK is trying to connect to Play Services
	/// </summary>
    STATE_CONNECTING,
	
	/// <summary>
	///  SDK is connected to Play Services
	/// </summary>
    STATE_CONNECTED
}

/// <summary>
/// Types of Achievements available
/// </summary>
public enum GPAchievementType
{
	/// <summary>
	///  No progress neccesary to unlock
	/// </summary>
    TYPE_STANDARD,
	
	/// <summary>
	///  Progress increases until you unlock the achievement
	/// </summary>
    TYPE_INCREMENTAL
}

/// <summary>
/// Available states for an achievement
/// </summary>
public enum GPAchievementState
{
	/// <summary>
	///  Achievement is unlocked by the player
	/// </summary>
    STATE_UNLOCKED = 0,
	
	/// <summary>
	///  Achievement is revealed (SECRET achievement) and not yet unlocked
	/// </summary>
    STATE_REVEALED = 1,
	
	/// <summary>
	///  Achievement is hidden and not yet unlocked
	/// </summary>
    STATE_HIDDEN = 2
}

/// <summary>
/// Time frames to share for leaderboard scores
/// </summary>
public enum GPBoardTimeSpan
{
	/// <summary>
	///  Only top score today
	/// </summary>
    TODAY = 0,
	
	/// <summary>
	///  Only top score this week
	/// </summary>
    WEEK = 1,
	
	/// <summary>
	///  All time top score
	/// </summary>
    ALL_TIME = 2
}
/// <summary>
/// Sharing options for leaderboard data
/// </summary>
public enum GPCollectionType
{
	/// <summary>
	///  Public scores
	/// </summary>
    GLOBAL = 0,
	
	/// <summary>
	///  Data on Friends only
	/// </summary>
    FRIENDS = 1
}
