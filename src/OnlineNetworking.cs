/*
 * Turns Photon disconnect callbacks into a match error: when the other player leaves or this
 * client loses the server, MatchCore receives a message and its error flag is set.
 */
using System;
using Facebook;
using UnityEngine;
using Random = UnityEngine.Random;

public class OnlineNetworking : Photon.MonoBehaviour
{
    public static OnlineNetworking Instance;

    void Start ()
    {
        OnlineNetworking.Instance = this;
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        MatchCore.Instance.message = string.Format("Player {0} Disconnected", player.name);
        MatchCore.Instance.error = true;
    }

    public void OnDisconnectedFromPhoton()
    {
        MatchCore.Instance.message = string.Format("Disconected from Server");
        MatchCore.Instance.error = true;
    }
}
