// Stand-in for the engine's RPCMode: who runs a remote procedure call of the legacy networking.

namespace UnityEngine
{
    /// <summary>
    ///   The receivers of an RPC; the All modes run it here too, the Buffered ones are kept by the server
    ///   for a peer that connects later.
    /// </summary>
    public enum RPCMode
    {
        Server = 0,
        Others = 1,
        All = 2,
        OthersBuffered = 5,
        AllBuffered = 6
    }
}
