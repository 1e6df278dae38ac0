/*
 * Checks Line against every pattern of taken cells in one table: each row builds a line from three
 * nodes owned as given and expects its state and owner. The state spells the three cells in order,
 * T for taken by anyone (Player1, Player2 or AI) and N for free. The owner is a player only when
 * one player holds all three, so Player1, AI, Player1 gives TTT with owner None.
 */
using Xunit;

/// <summary>
///   A line's state names its taken cells, and its owner is whoever holds all three.
/// </summary>
public class LineTests : GameTest
{
    [Theory]
    [InlineData(Flags_Players.None, Flags_Players.None, Flags_Players.None, LineState.NNN, Flags_Players.None)]
    [InlineData(Flags_Players.None, Flags_Players.Player1, Flags_Players.None, LineState.NTN, Flags_Players.None)]
    [InlineData(Flags_Players.AI, Flags_Players.None, Flags_Players.None, LineState.TNN, Flags_Players.None)]
    [InlineData(Flags_Players.Player1, Flags_Players.Player1, Flags_Players.None, LineState.TTN, Flags_Players.None)]
    [InlineData(Flags_Players.Player2, Flags_Players.Player2, Flags_Players.Player2, LineState.TTT, Flags_Players.Player2)]
    [InlineData(Flags_Players.Player1, Flags_Players.AI, Flags_Players.Player1, LineState.TTT, Flags_Players.None)]
    [InlineData(Flags_Players.None, Flags_Players.AI, Flags_Players.AI, LineState.NTT, Flags_Players.None)]
    [InlineData(Flags_Players.None, Flags_Players.None, Flags_Players.Player2, LineState.NNT, Flags_Players.None)]
    [InlineData(Flags_Players.AI, Flags_Players.None, Flags_Players.AI, LineState.TNT, Flags_Players.None)]
    public void StateAndOwnerFollowTheCells(Flags_Players a, Flags_Players b, Flags_Players c, LineState state, Flags_Players owner)
    {
        var line = new Line(new Node { OwnerPlayerState = a }, new Node { OwnerPlayerState = b }, new Node { OwnerPlayerState = c });
        Assert.Equal(state, line.GetState());
        Assert.Equal(owner, line.GetOwner);
    }
}
