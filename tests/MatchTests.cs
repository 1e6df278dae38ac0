/*
 * Plays matches end to end through ConsolePlayer: ToMatch goes from the title through the play
 * menu to a running round with Ann as player 1, PlayRound fills the board on each human turn until
 * the round's results, and PlayMatch chains two rounds to the match results. Pieces are placed
 * with object Slot commands at a node's matrix position, and game time passes only through wait
 * commands, so WaitFor and PlayRound step it in half-second waits. The tests check Global state
 * and flags, NodeSystem lines, MatchCore scores, saved profile counts, drawn controls and the
 * camera's pose.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
///   The match jobs in the human and computer modes, from the menus to the results.
/// </summary>
public class MatchTests : GameTest
{
    private void ToMatch(string opponent, string difficulty = "Easy")
    {
        // Ann is created in slot 0 and made player 1 before Start, so the menus read her from the
        // prefs file.
        Prefs.Profiles.NewProfile(0, "Ann");
        Prefs.Profiles.SetPlayer1SlotIndex(0);
        Prefs.Profiles.SetPlayer1Name("Ann");
        Start();
        // wait 1 lets the title accept the centre tap.
        Do("wait 1", "click 540 960", "click play", "click " + opponent);
        if (opponent == "ai")
        {
            Do("click " + difficulty);
        }
        else
        {
            // For a human match, Guest is picked as the opponent.
            Do("click Guest");
        }
        Do("click next", "click start");
        Assert.Equal(States_GameMatch.InRound, Global.States.CurGameMatchState);
    }

    private static Node FreeNode()
    {
        // Nodes is a multi-dimensional array, so Cast flattens it; First throws if every cell is
        // taken.
        return NodeSystem.Instance.Nodes.Cast<Node>().First(node => node.OwnerPlayerState == Flags_Players.None);
    }

    private void Place(Node node)
    {
        // Clicks the slot object at the node's matrix coordinates, e.g. object Slot 2 0 0.
        Do(string.Format("object Slot {0} {1} {2}", node.MatrixPosX, node.MatrixPosY, node.MatrixPosZ));
    }

    /// <summary>
    ///   Places pieces on the first free cells whenever a human is to move, until the round ends.
    /// </summary>
    private void PlayRound()
    {
        while (Global.States.CurGameMatchState == States_GameMatch.InRound)
        {
            // A piece is placed only on a human turn while NodeSystem is not busy; otherwise half
            // a second of game time passes so the computer's move or the busy board can finish.
            if (Global.Flags.CurPlayer != Flags_Players.AI && !NodeSystem.Instance.IsBusy)
            {
                Place(FreeNode());
            }
            else
            {
                Do("wait 0.5");
            }
        }
        Assert.Equal(States_GameMatch.RoundResults, Global.States.CurGameMatchState);
    }

    [Fact]
    public void RoundAgainstComputerScoresLinesAndCountsProfile()
    {
        ToMatch("ai");
        // Clearing here drops the start's requests, so the match_results request must come from
        // the round's end.
        Upsight.Requests.Clear();
        PlayRound();
        Assert.Contains("sendContentRequest match_results", Upsight.Requests);
        // The round ends with the board full; each total equals its side's completed lines, the
        // computer's lines counting for player 2.
        Assert.False(NodeSystem.Instance.HasAvailableSlots);
        Assert.Equal(NodeSystem.Instance.GetPlayer1LineCount(), MatchCore.Instance.Player1TotalScore);
        Assert.Equal(NodeSystem.Instance.GetPlayer2AILineCount(), MatchCore.Instance.Player2TotalScore);
        // Ann's slot 0 records one round and her lines.
        Assert.Equal(1, Prefs.Profiles.Slots.GetRoundsPlayed(0));
        Assert.Equal(MatchCore.Instance.Player1TotalScore, Prefs.Profiles.Slots.GetTotalLines(0));
        Assert.NotNull(Find("Style_Button_NextRound"));
        var player1 = MatchCore.Instance.Player1TotalScore;
        var player2 = MatchCore.Instance.Player2TotalScore;
        // The winner's star shows at alpha 1, e.g. 5 to 3 gives StarP1 1 and StarP2 0; on a tie
        // both stay 0.
        Assert.Equal(player1 > player2 ? 1f : 0f, Find("StarP1").Alpha);
        Assert.Equal(player2 > player1 ? 1f : 0f, Find("StarP2").Alpha);
    }

    [Fact]
    public void HardComputerBlocksALineOfTwoAndTakesAWinningCell()
    {
        ToMatch("ai", "Hard");
        // WaitFor makes sure it is player 1's turn before the board is rewritten.
        WaitFor(() => Global.Flags.CurPlayer == Flags_Players.Player1);
        var nodes = NodeSystem.Instance.Nodes;
        // Every cell becomes Player2's, so only the cells set free below remain open to DoTurn.
        foreach (var node in nodes)
        {
            node.OwnerPlayerState = Flags_Players.Player2;
        }
        nodes[0, 0, 0].OwnerPlayerState = Flags_Players.Player1;
        nodes[1, 0, 0].OwnerPlayerState = Flags_Players.Player1;
        nodes[2, 0, 0].OwnerPlayerState = Flags_Players.None;
        nodes[1, 1, 1].OwnerPlayerState = Flags_Players.None;
        // Free are [2,0,0], ending Player1's two in the [x,0,0] row, and the centre [1,1,1]; Hard
        // must block by taking [2,0,0].
        AIPlayer.DoTurn();
        Assert.Equal(Flags_Players.AI, nodes[2, 0, 0].OwnerPlayerState);

        nodes[0, 2, 2].OwnerPlayerState = Flags_Players.AI;
        nodes[1, 2, 2].OwnerPlayerState = Flags_Players.AI;
        nodes[2, 2, 2].OwnerPlayerState = Flags_Players.None;
        // Now [2,2,2] completes the computer's own [x,2,2] row while [1,1,1] is still free; the
        // computer must take the winning cell.
        AIPlayer.DoTurn();
        Assert.Equal(Flags_Players.AI, nodes[2, 2, 2].OwnerPlayerState);
    }

    [Fact]
    public void HumansTakeTurnsOnOneDevice()
    {
        ToMatch("human");
        var first = Global.Flags.CurPlayer;
        var node = FreeNode();
        Place(node);
        // The piece goes to whoever was to move.
        Assert.Equal(first, node.OwnerPlayerState);
        // wait 1 gives the turn time to pass on.
        Do("wait 1");
        Assert.NotEqual(first, Global.Flags.CurPlayer);

        node = FreeNode();
        Place(node);
        // The second piece belongs to the other human: e.g. with Player1 first, it is a Player2
        // piece and Player1 is to move again.
        Assert.Equal(Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.Player2 : Flags_Players.Player1, node.OwnerPlayerState);
    }

    /// <summary>
    ///   Plays both rounds of a human match and opens the match results.
    /// </summary>
    private void PlayMatch()
    {
        ToMatch("human");
        PlayRound();
        // One placed piece is kept to check that it gets the Exit trigger when the board clears.
        var piece = GameObject.FindGameObjectsWithTag("NodeObject")[0];
        // wait 3 covers the board's clearing before the next round starts.
        Do("click Style_Button_NextRound", "wait 3");
        Assert.Equal("Exit", piece.GetComponent<Animator>().LastTrigger);
        Assert.Equal(States_GameMatch.InRound, Global.States.CurGameMatchState);
        Assert.True(NodeSystem.Instance.IsAllNodesClear);
        // The pieces are destroyed, not just hidden: nothing tagged NodeObject is left.
        Assert.Empty(GameObject.FindGameObjectsWithTag("NodeObject"));
        PlayRound();
        Do("click Style_Button_MatchResults");
        Assert.Equal(States_GameMatch.MatchResults, Global.States.CurGameMatchState);
    }

    [Fact]
    public void TwoRoundMatchEndsInResultsAndReturnsToMainMenu()
    {
        PlayMatch();
        // Both rounds and the one match are counted on Ann's slot 0.
        Assert.Equal(1, Prefs.Profiles.Slots.GetMatchesPlayed(0));
        Assert.Equal(2, Prefs.Profiles.Slots.GetRoundsPlayed(0));

        Do("click Style_Button_Quit");
        // Quitting loads Home straight into the main menu, past the title.
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void PlayAgainRestartsAtMatchSetup()
    {
        PlayMatch();
        // Play again goes back to match setup, with the scores reset and the board cleared.
        Do("click Style_Button_PlayAgain", "wait 3");
        Assert.Equal(States_GameMatch.MatchConfig, Global.States.CurGameMatchState);
        Assert.Equal(0, MatchCore.Instance.Player1TotalScore);
        Assert.True(NodeSystem.Instance.IsAllNodesClear);
    }

    [Fact]
    public void MatchSetupExitReturnsHome()
    {
        // The game mode is read from the prefs, so it is set before the Default scene starts
        // without the home menu.
        Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.Human);
        Start("Default");
        Do("click Exit");
        Assert.Equal("Home", Application.loadedLevelName);
        Assert.Equal(States_HomeMenu.Main, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void PauseSavesTogglesResumesAndQuits()
    {
        ToMatch("human");
        Do("click StyleButtonPause");
        Assert.Equal(States_GameMatch.Paused, Global.States.CurGameMatchState);
        // The ActionCam toggle sets EnableAICam, and MuteMusic mutes the first AudioSource on
        // MatchCore.
        Do("click StylePauseToggleInvertCam", "click StylePauseToggleActionCam", "click StylePauseToggleMuteMusic", "click StylePauseToggleMuteSFX");
        Assert.True(Prefs.Options.InvertCam);
        Assert.True(Prefs.Options.EnableAICam);
        Assert.True(MatchCore.Instance.GetComponents<AudioSource>()[0].mute);

        Do("click StylePauseButtonResume");
        Assert.Equal(States_GameMatch.InRound, Global.States.CurGameMatchState);
        // The list is cleared so that only the placement below could add a clip; none does while
        // SFX is muted.
        AudioSource.ClipsPlayedAtPoint.Clear();
        Place(FreeNode());
        Assert.Empty(AudioSource.ClipsPlayedAtPoint);
        Do("click StyleButtonPause", "click StylePauseButonQuit");
        Assert.Equal("Home", Application.loadedLevelName);
    }

    [Fact]
    public void DragTurnsTheCameraOnlyOnAHumanTurnAndInvertsWithTheOption()
    {
        ToMatch("human");
        var camera = CameraSystem.Instance.transform;
        Do("drag 100 0");
        // A 100-pixel drag on a human turn turns the camera's yaw away from 0.
        Assert.InRange(camera.eulerAngles.y, 1f, 359f);

        Prefs.Options.InvertCam = true;
        Do("drag 100 0");
        // With InvertCam the same drag turns it back; IEEERemainder maps 359.995 to -0.005, so a
        // yaw just under 360 counts as 0 too.
        Assert.True(Math.Abs(Math.IEEERemainder(camera.eulerAngles.y, 360)) < 0.01);

        Global.Flags.CurPlayer = Flags_Players.AI;
        // On the computer's turn a drag is ignored and the yaw stays at 0.
        Do("drag 100 0");
        Assert.True(Math.Abs(Math.IEEERemainder(camera.eulerAngles.y, 360)) < 0.01);
    }

    [Fact]
    public void ActionCameraSwingsToTheComputerMove()
    {
        // The action camera is enabled before the match so it applies from the start.
        Prefs.Options.EnableAICam = true;
        ToMatch("ai");
        WaitFor(() => Global.Flags.CurPlayer == Flags_Players.Player1);
        // The computer's cells are noted before player 1 moves, so the single new one after its
        // reply can be found.
        var before = NodeSystem.Instance.Nodes.Cast<Node>().Where(node => node.OwnerPlayerState == Flags_Players.AI).ToList();
        Place(FreeNode());
        WaitFor(() => Global.Flags.CurPlayer == Flags_Players.Player1 && !NodeSystem.Instance.IsBusy);

        var aiNode = NodeSystem.Instance.Nodes.Cast<Node>().Single(node => node.OwnerPlayerState == Flags_Players.AI && !before.Contains(node));
        // The camera must end within 0.3 of the node's yRotAI yaw and its yPosAI height, with a
        // 60-degree field of view.
        Assert.InRange(CameraSystem.Instance.transform.eulerAngles.y, aiNode.yRotAI - 0.3f, aiNode.yRotAI + 0.3f);
        Assert.InRange(CameraSystem.Instance.transform.position.y, aiNode.yPosAI - 0.3f, aiNode.yPosAI + 0.3f);
        Assert.Equal(60f, Camera.main.fieldOfView);
    }

    private void WaitFor(Func<bool> condition)
    {
        // At most 40 half-second waits, 20 s of game time, run before the condition is asserted.
        for (var i = 0; i < 40 && !condition(); i++)
        {
            Do("wait 0.5");
        }
        Assert.True(condition());
    }
}
