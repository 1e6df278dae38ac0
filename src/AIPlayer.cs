/*
 * Picks and places the AI's move on the grid of nodes kept by NodeSystem. On an empty board it
 * takes an opening node without scoring. Otherwise SetNodeScores adds attack points (AIScoreValue)
 * and block points (AIBlockValue) to nodes line by line, DoTurn chooses an unowned node from them
 * by difficulty, and ResetNodeScores zeroes them. The points live on the shared Node objects and
 * only grow, so set, choose and reset must run in that order each turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AIPlayer
{
    #region Methods

    public static void DoTurn()
    {
        // Opening move: difficulty 2 takes Nodes[1,1,1]. Other levels call Random.Range with int
        // bounds, whose upper bound is exclusive, so each index is 0 or 1 and the pick is one of
        // eight nodes.
        if (NodeSystem.Instance.IsAllNodesClear)
        {
            Node node = Prefs.MatchOptions.AIDifficulty == 2 ? NodeSystem.Instance.Nodes[1, 1, 1] : NodeSystem.Instance.Nodes[UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 2), UnityEngine.Random.Range(0, 2)]; 
            if (node != null) NodeSystem.Instance.PlaceNodeForPlayer2AndAI(new Vector3(node.PosX, node.PosY, node.PosZ), node.MatrixPosX, node.MatrixPosY, node.MatrixPosZ);
            if (node != null) node.OwnerPlayerState = Flags_Players.AI;

        }
        else
        {

            SetNodeScores();

            Node currentNode = null;
            // At least one unowned node must exist. With none, the easy pick indexes an empty list
            // and the medium pick calls Last on an empty sequence, and both throw.
            List<Node> validNodes = new List<Node>();
            foreach (var node in NodeSystem.Instance.Nodes)
            {
                if (node.OwnerPlayerState == Flags_Players.None) validNodes.Add(node);
            }

            switch (Prefs.MatchOptions.AIDifficulty)
            {
                case 0:
                    // AI Level Easy
                    currentNode = validNodes[UnityEngine.Random.Range(0, validNodes.Count)];
                    break;
                case 1:
                    // AI Level Medium
                    int maxScore = validNodes.OrderBy(x => x.AIScoreValue).Last().AIScoreValue;
                    int maxBlock = validNodes.OrderBy(x => x.AIBlockValue).Last().AIBlockValue;

                    // Go for the win
                    if (maxBlock < maxScore)
                    {
                        currentNode = validNodes.OrderBy(x => x.AIScoreValue).Last();
                    }

                    // Block User loss
                    if (maxBlock > maxScore)
                    {
                        currentNode = validNodes.OrderBy(x => x.AIBlockValue).Last();
                    }

                    // User & Block both at same position .. select by random
                    if (maxBlock == maxScore)
                    {
                        // Range(0, 100) yields 0 to 99, so the values 50 to 99, half of them,
                        // choose the attacking node.
                        bool score = UnityEngine.Random.Range(0, 100) >= 50;
                        currentNode = score ? validNodes.OrderBy(x => x.AIScoreValue).Last() : validNodes.OrderBy(x => x.AIBlockValue).Last();
                    }
                    break;
                case 2:
                    break;
            }


            // With no node chosen nothing is placed, but the scores are still reset.
            if (currentNode != null)
            {
                currentNode.OwnerPlayerState = Flags_Players.AI;
                NodeSystem.Instance.PlaceNodeForPlayer2AndAI(new Vector3(currentNode.PosX, currentNode.PosY, currentNode.PosZ), currentNode.MatrixPosX, currentNode.MatrixPosY, currentNode.MatrixPosZ);
            }

            ResetNodeScores();
        }
    }

    /// <summary>
    /// Each LineState case spells positions A, B and C in order; the code reads the owner of each
    /// node marked T and adds points to each node marked N. An empty line gives each node +1 score.
    /// One owned node gives +2 to the other two, as score when AI owns it and as block when Player1
    /// does. Two nodes owned by the same side give +8 to the third. Points add up across lines: a
    /// free node finishing one AI pair (+8) that also sits on an empty line (+1) ends with score 9.
    /// </summary>
    private static void SetNodeScores()
    {
        foreach (var line in NodeSystem.Instance.Lines)
        {
            switch (line.GetState())
            {
                case LineState.NNN:
                    //Scores for AI
                    line.NodeA.AIScoreValue++;
                    line.NodeB.AIScoreValue++;
                    line.NodeC.AIScoreValue++;
                    
                    break;
                case LineState.NTN:
                    if (line.NodeB.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeA.AIScoreValue += 2;
                        line.NodeC.AIScoreValue += 2;
                    }

                    //Scores for User1
                    if (line.NodeB.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeA.AIBlockValue += 2;
                        line.NodeC.AIBlockValue += 2;
                    }

                    break;
                case LineState.TNN:
                    //Scores for AI
                    if (line.NodeA.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeB.AIScoreValue += 2;
                        line.NodeC.AIScoreValue += 2;
                    }

                    //Scores for User1
                    if (line.NodeA.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeB.AIBlockValue += 2;
                        line.NodeC.AIBlockValue += 2;
                    }

                    break;

                case LineState.TTN:
                    //Scores for AI
                    if (line.NodeA.OwnerPlayerState == Flags_Players.AI && line.NodeB.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeC.AIScoreValue += 8;
                    }

                    //Scores for User1
                    else if (line.NodeA.OwnerPlayerState == Flags_Players.Player1 && line.NodeB.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeC.AIBlockValue += 8;
                    }

                    else
                    {
                        line.NodeC.AIScoreValue += 0;
                        line.NodeC.AIBlockValue += 0;
                    }

                    break;
                case LineState.TTT:
                    line.NodeC.AIScoreValue += 0;
                    line.NodeC.AIBlockValue += 0;
                    break;
                case LineState.NTT:
                    //Scores for AI
                    if (line.NodeB.OwnerPlayerState == Flags_Players.AI && line.NodeC.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeA.AIScoreValue += 8;
                    }

                    //Scores for User1
                    else if (line.NodeB.OwnerPlayerState == Flags_Players.Player1 && line.NodeC.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeA.AIBlockValue += 8;
                    }

                    else
                    {
                        line.NodeA.AIScoreValue += 0;
                        line.NodeA.AIBlockValue += 0;
                    }

                    break;
                case LineState.NNT:
                    //Scores for AI
                    if (line.NodeC.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeA.AIScoreValue += 2;
                        line.NodeB.AIScoreValue += 2;
                    }

                    //Scores for User1
                    if (line.NodeC.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeA.AIBlockValue += 2;
                        line.NodeB.AIBlockValue += 2;
                    }

                    break;
                case LineState.TNT:
                    //Scores for AI
                    if (line.NodeA.OwnerPlayerState == Flags_Players.AI && line.NodeC.OwnerPlayerState == Flags_Players.AI)
                    {
                        line.NodeB.AIScoreValue += 8;
                    }

                    //Scores for User1
                    else if (line.NodeA.OwnerPlayerState == Flags_Players.Player1 && line.NodeC.OwnerPlayerState == Flags_Players.Player1)
                    {
                        line.NodeB.AIBlockValue += 8;
                    }

                    else
                    {
                        line.NodeB.AIScoreValue += 0;
                        line.NodeB.AIBlockValue += 0;
                    }

                    break;
                default:
                    // Any other LineState aborts the turn with an exception.
                    throw new ArgumentOutOfRangeException();
            }

        }
    }

    private static void ResetNodeScores()
    {
        foreach (var node in NodeSystem.Instance.Nodes)
        {
            node.AIBlockValue = 0;
            node.AIScoreValue = 0;
        }
    }

    /// <summary>
    /// Next(20, 80) returns 20 to 79, so a scoreChance of 50 is true for 30 of 60 values, an even
    /// chance. A scoreChance of 20 or less is always false and 80 or more is always true.
    /// </summary>
    public static bool GetRandomBoolean(int scoreChance)
    {
        return new System.Random().Next(20, 80) < scoreChance;
    }

    #endregion
}
