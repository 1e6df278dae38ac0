// Stand-in for the Photon client's PhotonView: sends RPCs through the cloud to the object of the same name in the
// other games of the room.
using UnityEngine;

/// <summary>
///   Who an RPC goes to; the Buffered ones are also kept by the cloud for players who join later.
/// </summary>
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

/// <summary>
///   The component that sends RPCs for its object; the receiving games run them on their active object of the same
///   name.
/// </summary>
public class PhotonView : Component
{
    #region Methods

    /// <summary>
    ///   Calls the method on the targets; arguments are strings, bools, ints, floats or Vector3s.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters);
    }

    #endregion Methods
}
