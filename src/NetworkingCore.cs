using UnityEngine;

/// <summary>
/// The match's own network messages, beside OfflineNetworking and OnlineNetworking on the "Network" object: who
/// begins, the ready and waiting flags between rounds, and the other side leaving. They come in through this
/// object's NetworkView (Wifi) or PhotonView (online).
/// </summary>
public class NetworkingCore : MonoBehaviour
{
    #region Fields

    public static NetworkingCore Instance;

    /// <summary>
    /// The host's ready flag after a round or a match.
    /// </summary>
    public bool IsServerReady;

    /// <summary>
    /// The joined side's ready flag after a round or a match.
    /// </summary>
    public bool IsClientReady;

    #endregion Fields

    #region Unity Methods

    private void Start()
    {
        Instance = this;
    }

    #endregion Unity Methods

    #region Methods

    /// <summary>
    /// Tells the other side whose turn it is, as seen from there (each side is Player1 to itself).
    /// </summary>
    public void SendNetworkCurPlayer(Flags_Players player)
    {
        if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
        {
            networkView.RPC("SetNetworkCurPlayer", RPCMode.Others, (int)player);
        }
        else if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
        {
            GetComponent<PhotonView>().RPC("SetNetworkCurPlayer", PhotonTargets.Others, (int)player);
        }
    }

    #endregion Methods

    #region RPCs

    /// <summary>
    /// The host's choice of who begins.
    /// </summary>
    [RPC]
    public void SetNetworkCurPlayer(int player)
    {
        Global.Flags.CurPlayer = (Flags_Players)player;
    }

    [RPC]
    public void SetServerReadyRPC(bool isReady)
    {
        IsServerReady = isReady;
    }

    [RPC]
    public void SetClientReadyRPC(bool isReady)
    {
        IsClientReady = isReady;
    }

    /// <summary>
    /// The host left or entered a round; the joined side shows its waiting overlay while this is true.
    /// </summary>
    [RPC]
    public void SetWaitingServer(bool isWaiting)
    {
        Global.WaitingForServer = isWaiting;
    }

    /// <summary>
    /// The joined side left or entered a round; the host shows its waiting overlay while this is true.
    /// </summary>
    [RPC]
    public void SetWaitingClient(bool isWaiting)
    {
        Global.WaitingForClient = isWaiting;
    }

    /// <summary>
    /// The other side quit the match setup.
    /// </summary>
    [RPC]
    public void PlayerHasLeft(string name)
    {
        MatchCore.Instance.error = true;
        MatchCore.Instance.message = string.Format("Player {0} has left", name);
    }

    /// <summary>
    /// The other side quit a round or the results.
    /// </summary>
    [RPC]
    public void PlayerDisconnected(string name)
    {
        MatchCore.Instance.error = true;
        MatchCore.Instance.message = string.Format("Player {0} Disconnected", name);
    }

    #endregion RPCs
}
