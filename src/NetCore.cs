using UnityEngine;

/// <summary>
/// The ready flags of a networked match setup, kept on the persistent NetObject so both scenes reach them.
/// </summary>
public class NetCore : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// This side's ready state, toggled in the match setup.
    /// </summary>
    public bool IsReady;

    /// <summary>
    /// The other side's ready state, as its SetReadyRPC last said.
    /// </summary>
    public bool IsOtherReady;

    #endregion Fields

    #region RPCs

    /// <summary>
    /// The other side toggled its ready state.
    /// </summary>
    [RPC]
    public void SetReadyRPC(bool isReady)
    {
        IsOtherReady = isReady;
    }

    #endregion RPCs
}
