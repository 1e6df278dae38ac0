using UnityEngine;

/// <summary>
///   Sits on the object of one board cell and turns a tap on it into a move for the player whose
///   turn it is on this device.
/// </summary>
public class NodeSlot : MonoBehaviour
{
    #region Fields

    /// <summary>
    ///   The cell's indices in NodeSystem.Nodes, set by whoever creates the slot.
    /// </summary>
    public int X;

    public int Y;

    public int Z;

    #endregion Fields

    #region Unity Methods

    /// <summary>
    ///   Places a piece on the cell while a round is played, the board is not busy and the cell is
    ///   free. Human mode places for either player; the other modes only on player 1's turn, and
    ///   Wifi and online send the move to the other side, where it is player 2's.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        var system = NodeSystem.Instance;
        if (Global.States.CurGameMatchState != States_GameMatch.InRound || system == null || system.IsBusy)
        {
            return;
        }
        var node = system.Nodes[X, Y, Z];
        if (node.OwnerPlayerState != Flags_Players.None)
        {
            return;
        }
        var position = new Vector3(node.PosX, node.PosY, node.PosZ);

        if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human && Global.Flags.CurPlayer == Flags_Players.Player2)
        {
            system.SetPlayer2Owner(X, Y, Z);
            system.PlaceNodeForPlayer2Local(position, X, Y, Z);
            return;
        }
        if (Global.Flags.CurPlayer != Flags_Players.Player1 || Global.Flags.CurGameModeFlag == Flags_GameMode.None)
        {
            return;
        }
        if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
        {
            system.networkView.RPC("SetPlayer2Owner", RPCMode.Others, X, Y, Z);
            system.networkView.RPC("PlaceNodeForPlayer2AndAI", RPCMode.Others, position, X, Y, Z);
        }
        else if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
        {
            system.GetComponent<PhotonView>().RPC("SetPlayer2Owner", PhotonTargets.Others, X, Y, Z);
            system.GetComponent<PhotonView>().RPC("PlaceNodeForPlayer2AndAI", PhotonTargets.Others, position, X, Y, Z);
        }
        system.SetPlayer1Owner(X, Y, Z);
        system.PlaceNodeForPlayer1(position, X, Y, Z);
    }

    #endregion Unity Methods
}
