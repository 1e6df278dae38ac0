// Stand-in for the engine's NetworkConnectionError: the outcome of starting or joining a game.

namespace UnityEngine
{
    /// <summary>
    ///   The answers of Network.InitializeServer and Network.Connect, and the argument of OnFailedToConnect.
    /// </summary>
    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed = 15,
        AlreadyConnectedToAnotherServer = -1,
        CreateSocketOrThreadFailure = -2
    }
}
