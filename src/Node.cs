using UnityEngine;

/// <summary>
///   One cell of the 3x3x3 board: where it is, who owns it, the computer's scores for it and the
///   piece placed on it.
/// </summary>
public class Node
{
    #region Properties

    /// <summary>
    ///   The cell's world position; PosY is the vertical one.
    /// </summary>
    public int PosX { get; set; }

    public int PosY { get; set; }

    public int PosZ { get; set; }

    /// <summary>
    ///   The cell's indices in NodeSystem.Nodes.
    /// </summary>
    public int MatrixPosX { get; set; }

    public int MatrixPosY { get; set; }

    public int MatrixPosZ { get; set; }

    /// <summary>
    ///   The player who owns the cell, None while it is free.
    /// </summary>
    public Flags_Players OwnerPlayerState { get; set; }

    /// <summary>
    ///   How much taking this cell helps the computer's lines; summed up for one move.
    /// </summary>
    public int AIScoreValue { get; set; }

    /// <summary>
    ///   How much taking this cell blocks player 1's lines; summed up for one move.
    /// </summary>
    public int AIBlockValue { get; set; }

    /// <summary>
    ///   The piece placed on the cell, null while it is free.
    /// </summary>
    public GameObject NodeObject { get; set; }

    /// <summary>
    ///   The camera height the action camera moves to for this cell.
    /// </summary>
    public float yPosAI { get; set; }

    /// <summary>
    ///   The camera turn, in degrees, the action camera moves to for this cell.
    /// </summary>
    public float yRotAI { get; set; }

    #endregion Properties
}
