/*
 * A singleton that turns a lost connection into a match error: the client's server disconnect and
 * the server's player disconnect both set MatchCore's error flag and message.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OfflineNetworking : MonoBehaviour
{
    public static OfflineNetworking Instance;

    private void Start()
    {
        Instance = this;
    }

    private void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        MatchCore.Instance.error = true;
        MatchCore.Instance.message = $"Opponent Disconnected";
    }

    private void OnPlayerDisconnected(NetworkPlayer player)
    {
        MatchCore.Instance.error = true;
        MatchCore.Instance.message = $"Opponent Disconnected";
    }
}
