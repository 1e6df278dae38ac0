// Stand-in for the Photon client's TypedLobby: the lobby a room is listed in; the cloud stand-in has one lobby.

/// <summary>
///   A lobby; CreateRoom takes one (or null for the default) and the cloud stand-in lists every room in its one lobby.
/// </summary>
public class TypedLobby
{
}
