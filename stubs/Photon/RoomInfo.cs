// Stand-in for the Photon client's RoomInfo: a room as the lobby's room list shows it.

/// <summary>
///   A listed room; the client fills it from the cloud's room list.
/// </summary>
public class RoomInfo
{
    #region Properties

    public string name { get; internal set; }

    public bool open { get; internal set; }

    public int playerCount { get; internal set; }

    public int maxPlayers { get; internal set; }

    #endregion Properties
}
