/// <summary>
/// Eight line states, each named by three N or T letters.
/// </summary>
public enum LineState
{
    NNN = 0,
    NTN = 1,
    TNN = 2,
    TTN = 3,
    TTT = 4,
    NTT = 5,
    NNT = 6,
    TNT = 7
}
