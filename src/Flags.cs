/// <summary>
/// Game mode and current player values; both start at None, which is zero.
/// </summary>
public enum Flags_GameMode
{
    None = 0,
    Human = 1,
    AI = 2,
    Wifi = 3,
    Online = 4
}

public enum Flags_Players
{
    None = 0,
    Player1 = 1,
    Player2 = 2,
    AI = 3
}
