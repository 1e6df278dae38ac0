/*
 * Exchanges player names over Unity's legacy networking and tracks whether a second player is
 * connected. When a client joins, the server sends its Player1 name through SetServerName. The
 * client stores it as Player2 and answers with SetClientName, so each side ends up holding the
 * other's name as Player2.
 */
using System;
using Facebook;
using UnityEngine;
using Random = UnityEngine.Random;

public class OfflineNetworkingHome : MonoBehaviour
{
    public static OfflineNetworkingHome Instance;

    public bool Player2Connected;

    void Start()
    {
        OfflineNetworkingHome.Instance = this;
    }

    [RPC]
    public void SetServerName (string name)
    {
        Prefs.Profiles.SetPlayer2Name(name);
        networkView.RPC("SetClientName", RPCMode.Server, Prefs.Profiles.GetPlayer1Name());
    }

    [RPC]
    public void SetClientName(string name)
    {
        Prefs.Profiles.SetPlayer2Name(name);
    }

    void OnPlayerConnected (NetworkPlayer player)
    {
        networkView.RPC("SetServerName", player, Prefs.Profiles.GetPlayer1Name());
        Player2Connected = true;
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Player2Connected = false;
    }

    void OnConnectedToServer()
    {
        Player2Connected = true;
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        Player2Connected = false;
    }

    void OnServerInitialized()
    {
        Player2Connected = false;
    }
}
