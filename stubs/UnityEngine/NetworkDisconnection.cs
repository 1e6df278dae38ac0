// Stand-in for the engine's NetworkDisconnection: why a connection of the legacy networking ended.

namespace UnityEngine
{
    /// <summary>
    ///   Lost when the connection broke, Disconnected when a side closed it.
    /// </summary>
    public enum NetworkDisconnection
    {
        LostConnection = 0,
        Disconnected = 1
    }
}
