/// <summary>
/// Home menu screens, with one match configuration screen for each kind of opponent: human, AI,
/// Wifi or online.
/// </summary>
public enum States_HomeMenu
{
    None = 0,
    Title = 1,
    Main = 2,
    Play = 3,
    Loading = 4,
    Store = 5,
    Profiles = 6,
    MatchConfigHumanOpponent = 7,
    MatchConfigAIOppenont = 8,
    MatchConfigWifiOpponent = 9,
    MatchConfigOnlineOpponent = 10,
    HowToPlay = 11,
    Terms = 12,
    Exit = 13
}
