// Stand-in for the Photon client's RoomOptions: the settings of a room to create.

/// <summary>
///   A new room's settings; maxPlayers 0 means no maximum.
/// </summary>
public class RoomOptions
{
    #region Fields

    public int maxPlayers;
    public bool isOpen = true;
    public bool isVisible = true;

    #endregion Fields
}
