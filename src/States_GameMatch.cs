/// <summary>
/// Match screen states; RoundResults moves on to InRound or MatchResults.
/// </summary>
public enum States_GameMatch
{
    None = 0,
    MatchConfig = 1,
    InRound = 2,
    RoundResults = 3,
    MatchResults = 4,
    Paused = 5,
    ExitConfirm = 6
}
