// Stand-in for the engine's NetworkPeerType: what this game is in the legacy networking.

namespace UnityEngine
{
    /// <summary>
    ///   The role of this game in the legacy networking.
    /// </summary>
    public enum NetworkPeerType
    {
        Disconnected = 0,
        Server = 1,
        Client = 2,
        Connecting = 3
    }
}
