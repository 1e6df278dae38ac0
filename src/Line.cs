using System;

/// <summary>
///   Three cells in a row that score a point for the player who owns all three.
/// </summary>
public class Line
{
    #region Constructors

    public Line(Node a, Node b, Node c)
    {
        NodeA = a;
        NodeB = b;
        NodeC = c;
    }

    #endregion Constructors

    #region Properties

    public Node NodeA { get; private set; }

    public Node NodeB { get; private set; }

    public Node NodeC { get; private set; }

    /// <summary>
    ///   The player who owns all three cells, else None.
    /// </summary>
    public Flags_Players GetOwner
    {
        get
        {
            var owner = NodeA.OwnerPlayerState;
            return NodeB.OwnerPlayerState == owner && NodeC.OwnerPlayerState == owner ? owner : Flags_Players.None;
        }
    }

    #endregion Properties

    #region Public Methods

    /// <summary>
    ///   Which cells are taken, by whoever: a letter for A, B and C in that order, T for taken and
    ///   N for free.
    /// </summary>
    public LineState GetState()
    {
        return (LineState)Enum.Parse(typeof(LineState), Letter(NodeA) + Letter(NodeB) + Letter(NodeC));
    }

    #endregion Public Methods

    #region Private Methods

    private static string Letter(Node node)
    {
        return node.OwnerPlayerState == Flags_Players.None ? "N" : "T";
    }

    #endregion Private Methods
}
