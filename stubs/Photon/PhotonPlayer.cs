// Stand-in for the Photon client's PhotonPlayer: a player in the room.

/// <summary>
///   A player as the cloud lists it: its id, the name it joined with, and whether it is the room's master.
/// </summary>
public class PhotonPlayer
{
    #region Fields

    public readonly int ID;
    public readonly string name;
    public readonly bool isMasterClient;

    #endregion Fields

    #region Methods

    internal PhotonPlayer(int id, string playerName, bool master)
    {
        ID = id;
        name = playerName;
        isMasterClient = master;
    }

    #endregion Methods
}
