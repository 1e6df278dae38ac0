// Stand-in for the Photon client's Room: the room this client is in.

/// <summary>
///   The room joined (PhotonNetwork.room); the client keeps it up to date as players enter and leave.
/// </summary>
public class Room : RoomInfo
{
}
