/*
 * Holds the 3×3×3 board of Node cells and the 49 three-in-a-row Lines built over them, and runs
 * placement, scoring and clearing as Unity coroutines. Start builds the nodes first, then the
 * lines that hold references to them, then each node's camera targets. Each placement method
 * spawns the piece prefab and its effects and ends in RunScore. RunScore counts the lines each
 * side owns, raises MatchCore's round score one step at a time, then calls EndTurn, with IsBusy
 * set for that span. ClearNodes plays one of four exit animations, after which DestroyNodes resets
 * ownership and removes the piece objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class NodeSystem : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static NodeSystem Instance;
    public GameObject fxAI_Ready;
    public GameObject fxAI_Place;

    public int SelectedRow;
    public int SelectedLayer;
    /// <summary>
    /// Indexed [x, layer, z]: the middle index is the vertical layer, so Nodes[1, 2, 0] sits in the
    /// top layer.
    /// </summary>
    public Node[,,] Nodes = new Node[3, 3, 3];
    /// <summary>
    /// All 49 slots are filled by InitializeLines: 27 lines along the axes, 18 face diagonals and 4
    /// space diagonals, which is every straight line of three in the cube.
    /// </summary>
    public Line[] Lines = new Line[49];
    public NodeLayer[] Layers = new NodeLayer[15];

    /// <summary>
    /// True from the start of RunScore until EndTurn has been called.
    /// </summary>
    public bool IsBusy;

    private readonly List<IEnumerator> ClearEffects = new List<IEnumerator>();

    /// <summary>
    /// True as soon as one cell has no owner; false only when all 27 are owned.
    /// </summary>
    public bool HasAvailableSlots
    {
        get
        {
            foreach (var node in Nodes) if (node.OwnerPlayerState == Flags_Players.None) return true;

            return false;
        }
    }

    /// <summary>
    /// The inverse case: false as soon as any single cell is owned.
    /// </summary>
    public bool IsAllNodesClear
    {
        get
        {
            foreach (var node in Nodes) if (node.OwnerPlayerState != Flags_Players.None) return false;

            return true;
        }
    }

    /// <summary>
    /// The order matters: lines capture Node references, so the nodes must exist first, and the
    /// camera targets are written onto those same nodes.
    /// </summary>
    private void Start()
    {
        Instance = this;
        InitializeNodes();
        InitializeLines();
        InitializeAIPositions();
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
    }

    /// <summary>
    /// Maps matrix indices to world offsets centred on the origin, with layers spaced two units
    /// apart vertically. For example, Nodes[2, 0, 1] gets PosX 1, PosY -2 and PosZ 0.
    /// </summary>
    private void InitializeNodes()
    {
        for (var yy = 0; yy < 3; yy++)
        {
            for (var zz = 0; zz < 3; zz++)
            {
                for (var xx = 0; xx < 3; xx++)
                {
                    Nodes[xx, zz, yy] = new Node
                    {
                        PosX = xx - 1,
                        PosY = (zz - 1) * 2,
                        PosZ = yy - 1,
                        MatrixPosX = xx,
                        MatrixPosY = zz,
                        MatrixPosZ = yy,
                        OwnerPlayerState = Flags_Players.None
                    };
                }
            }
        }
    }

    /// <summary>
    /// Each Line stores the three Node objects themselves, so ownership changes on a node show up
    /// in its lines without any rebuild. The comment groups follow the layer index (0, 1, 2) first,
    /// then the lines that cross layers.
    /// </summary>
    private void InitializeLines()
    {
        // rows
        Lines[0] = new Line(Nodes[0, 0, 0], Nodes[1, 0, 0], Nodes[2, 0, 0]);
        Lines[1] = new Line(Nodes[0, 0, 1], Nodes[1, 0, 1], Nodes[2, 0, 1]);
        Lines[2] = new Line(Nodes[0, 0, 2], Nodes[1, 0, 2], Nodes[2, 0, 2]);
        // columns
        Lines[9] = new Line(Nodes[0, 0, 0], Nodes[0, 0, 1], Nodes[0, 0, 2]);
        Lines[10] = new Line(Nodes[1, 0, 0], Nodes[1, 0, 1], Nodes[1, 0, 2]);
        Lines[11] = new Line(Nodes[2, 0, 0], Nodes[2, 0, 1], Nodes[2, 0, 2]);
        // diagonal
        Lines[18] = new Line(Nodes[0, 0, 0], Nodes[1, 0, 1], Nodes[2, 0, 2]);
        Lines[19] = new Line(Nodes[2, 0, 0], Nodes[1, 0, 1], Nodes[0, 0, 2]);

        // rows
        Lines[3] = new Line(Nodes[0, 1, 0], Nodes[1, 1, 0], Nodes[2, 1, 0]);
        Lines[4] = new Line(Nodes[0, 1, 1], Nodes[1, 1, 1], Nodes[2, 1, 1]);
        Lines[5] = new Line(Nodes[0, 1, 2], Nodes[1, 1, 2], Nodes[2, 1, 2]);
        // columns
        Lines[12] = new Line(Nodes[0, 1, 0], Nodes[0, 1, 1], Nodes[0, 1, 2]);
        Lines[13] = new Line(Nodes[1, 1, 0], Nodes[1, 1, 1], Nodes[1, 1, 2]);
        Lines[14] = new Line(Nodes[2, 1, 0], Nodes[2, 1, 1], Nodes[2, 1, 2]);
        // diagonal
        Lines[20] = new Line(Nodes[0, 1, 0], Nodes[1, 1, 1], Nodes[2, 1, 2]);
        Lines[21] = new Line(Nodes[2, 1, 0], Nodes[1, 1, 1], Nodes[0, 1, 2]);

        // rows
        Lines[6] = new Line(Nodes[0, 2, 0], Nodes[1, 2, 0], Nodes[2, 2, 0]);
        Lines[7] = new Line(Nodes[0, 2, 1], Nodes[1, 2, 1], Nodes[2, 2, 1]);
        Lines[8] = new Line(Nodes[0, 2, 2], Nodes[1, 2, 2], Nodes[2, 2, 2]);
        // columns
        Lines[15] = new Line(Nodes[0, 2, 0], Nodes[0, 2, 1], Nodes[0, 2, 2]);
        Lines[16] = new Line(Nodes[1, 2, 0], Nodes[1, 2, 1], Nodes[1, 2, 2]);
        Lines[17] = new Line(Nodes[2, 2, 0], Nodes[2, 2, 1], Nodes[2, 2, 2]);
        // diagonal
        Lines[22] = new Line(Nodes[0, 2, 0], Nodes[1, 2, 1], Nodes[2, 2, 2]);
        Lines[23] = new Line(Nodes[2, 2, 0], Nodes[1, 2, 1], Nodes[0, 2, 2]);

        // depth rows
        Lines[26] = new Line(Nodes[2, 0, 0], Nodes[2, 1, 0], Nodes[2, 2, 0]);
        Lines[29] = new Line(Nodes[2, 0, 1], Nodes[2, 1, 1], Nodes[2, 2, 1]);
        Lines[32] = new Line(Nodes[2, 0, 2], Nodes[2, 1, 2], Nodes[2, 2, 2]);
        // depth columns
        Lines[24] = new Line(Nodes[0, 0, 0], Nodes[0, 1, 0], Nodes[0, 2, 0]);
        Lines[27] = new Line(Nodes[0, 0, 1], Nodes[0, 1, 1], Nodes[0, 2, 1]);
        Lines[30] = new Line(Nodes[0, 0, 2], Nodes[0, 1, 2], Nodes[0, 2, 2]);
        // depth diagonal
        Lines[33] = new Line(Nodes[0, 0, 0], Nodes[1, 1, 0], Nodes[2, 2, 0]);
        Lines[34] = new Line(Nodes[2, 0, 0], Nodes[1, 1, 0], Nodes[0, 2, 0]);

        // depth rows
        Lines[25] = new Line(Nodes[1, 0, 0], Nodes[1, 1, 0], Nodes[1, 2, 0]);
        Lines[28] = new Line(Nodes[1, 0, 1], Nodes[1, 1, 1], Nodes[1, 2, 1]);
        Lines[31] = new Line(Nodes[1, 0, 2], Nodes[1, 1, 2], Nodes[1, 2, 2]);
        // depth diagonal
        Lines[35] = new Line(Nodes[0, 0, 1], Nodes[1, 1, 1], Nodes[2, 2, 1]);
        Lines[36] = new Line(Nodes[2, 0, 1], Nodes[1, 1, 1], Nodes[0, 2, 1]);
        Lines[37] = new Line(Nodes[0, 0, 2], Nodes[1, 1, 2], Nodes[2, 2, 2]);
        Lines[38] = new Line(Nodes[2, 0, 2], Nodes[1, 1, 2], Nodes[0, 2, 2]);

        // depth diagonal
        Lines[39] = new Line(Nodes[0, 0, 0], Nodes[0, 1, 1], Nodes[0, 2, 2]);
        Lines[40] = new Line(Nodes[0, 0, 2], Nodes[0, 1, 1], Nodes[0, 2, 0]);
        Lines[41] = new Line(Nodes[1, 0, 0], Nodes[1, 1, 1], Nodes[1, 2, 2]);
        Lines[42] = new Line(Nodes[1, 0, 2], Nodes[1, 1, 1], Nodes[1, 2, 0]);
        Lines[43] = new Line(Nodes[2, 0, 0], Nodes[2, 1, 1], Nodes[2, 2, 2]);
        Lines[44] = new Line(Nodes[2, 0, 2], Nodes[2, 1, 1], Nodes[2, 2, 0]);

        // cube corners
        Lines[45] = new Line(Nodes[0, 0, 0], Nodes[1, 1, 1], Nodes[2, 2, 2]);
        Lines[46] = new Line(Nodes[2, 0, 0], Nodes[1, 1, 1], Nodes[0, 2, 2]);
        Lines[47] = new Line(Nodes[0, 0, 2], Nodes[1, 1, 1], Nodes[2, 2, 0]);
        Lines[48] = new Line(Nodes[2, 0, 2], Nodes[1, 1, 1], Nodes[0, 2, 0]);
    }

    private void InitializeLayers()
    {
    }

    /// <summary>
    /// Sets the camera height and yaw that PlaceNodeCamFX turns toward before showing a placement.
    /// yPosAI is the layer index minus one. yRotAI depends only on the first and third indices, so
    /// all three layers of a column share the same yaw.
    /// </summary>
    private void InitializeAIPositions()
    {
        // Row 0
        Nodes[0, 0, 0].yPosAI = -1;
        Nodes[0, 0, 0].yRotAI = 45;
        Nodes[0, 0, 1].yPosAI = -1;
        Nodes[0, 0, 1].yRotAI = 90;
        Nodes[0, 0, 2].yPosAI = -1;
        Nodes[0, 0, 2].yRotAI = 135;

        Nodes[0, 1, 0].yPosAI = 0;
        Nodes[0, 1, 0].yRotAI = 45;
        Nodes[0, 1, 1].yPosAI = 0;
        Nodes[0, 1, 1].yRotAI = 90;
        Nodes[0, 1, 2].yPosAI = 0;
        Nodes[0, 1, 2].yRotAI = 135;

        Nodes[0, 2, 0].yPosAI = 1;
        Nodes[0, 2, 0].yRotAI = 45;
        Nodes[0, 2, 1].yPosAI = 1;
        Nodes[0, 2, 1].yRotAI = 90;
        Nodes[0, 2, 2].yPosAI = 1;
        Nodes[0, 2, 2].yRotAI = 135;

        // Row 1
        Nodes[1, 0, 0].yPosAI = -1;
        Nodes[1, 0, 0].yRotAI = 0;
        Nodes[1, 0, 1].yPosAI = -1;
        Nodes[1, 0, 1].yRotAI = 0;
        Nodes[1, 0, 2].yPosAI = -1;
        Nodes[1, 0, 2].yRotAI = 180;

        Nodes[1, 1, 0].yPosAI = 0;
        Nodes[1, 1, 0].yRotAI = 0;
        Nodes[1, 1, 1].yPosAI = 0;
        Nodes[1, 1, 1].yRotAI = 0;
        Nodes[1, 1, 2].yPosAI = 0;
        Nodes[1, 1, 2].yRotAI = 180;

        Nodes[1, 2, 0].yPosAI = 1;
        Nodes[1, 2, 0].yRotAI = 0;
        Nodes[1, 2, 1].yPosAI = 1;
        Nodes[1, 2, 1].yRotAI = 0;
        Nodes[1, 2, 2].yPosAI = 1;
        Nodes[1, 2, 2].yRotAI = 180;

        // Row 2
        Nodes[2, 0, 0].yPosAI = -1;
        Nodes[2, 0, 0].yRotAI = 315;
        Nodes[2, 0, 1].yPosAI = -1;
        Nodes[2, 0, 1].yRotAI = 270;
        Nodes[2, 0, 2].yPosAI = -1;
        Nodes[2, 0, 2].yRotAI = 225;

        Nodes[2, 1, 0].yPosAI = 0;
        Nodes[2, 1, 0].yRotAI = 315;
        Nodes[2, 1, 1].yPosAI = 0;
        Nodes[2, 1, 1].yRotAI = 270;
        Nodes[2, 1, 2].yPosAI = 0;
        Nodes[2, 1, 2].yRotAI = 225;

        Nodes[2, 2, 0].yPosAI = 1;
        Nodes[2, 2, 0].yRotAI = 315;
        Nodes[2, 2, 1].yPosAI = 1;
        Nodes[2, 2, 1].yRotAI = 270;
        Nodes[2, 2, 2].yPosAI = 1;
        Nodes[2, 2, 2].yRotAI = 225;
    }

    /// <summary>
    /// Compares Node references against each of the three slots. The centre node Nodes[1, 1, 1]
    /// appears in the most lines.
    /// </summary>
    public Line[] GetNodeLines(Node node)
    {
        return Lines.Where(x => x.NodeA == node || x.NodeB == node || x.NodeC == node).ToArray();
    }

    public Flags_Players GetNodeOwner(int x, int y, int z)
    {
        return Nodes[x, y, z].OwnerPlayerState;
    }

    /// <summary>
    /// Scores are derived from the board as a whole rather than stored per move: this is the number
    /// of lines whose GetOwner reports Player1.
    /// </summary>
    public int GetPlayer1LineCount()
    {
        return Lines.Count(line => line.GetOwner == Flags_Players.Player1);
    }

    /// <summary>
    /// Player2 and AI lines are counted together, so both feed the same second score.
    /// </summary>
    public int GetPlayer2AILineCount()
    {
        return Lines.Count(line => line.GetOwner == Flags_Players.Player2 || line.GetOwner == Flags_Players.AI);
    }

    /// <summary>
    /// Writes without checking range or occupancy; indices outside 0–2 throw.
    /// </summary>
    public void SetPlayer1Owner(int x, int y, int z)
    {
        Nodes[x, y, z].OwnerPlayerState = Flags_Players.Player1;
    }

    /// <summary>
    /// Callable over the network. Coordinates that are off the board, or a cell that is already
    /// owned, are ignored without any error.
    /// </summary>
    [RPC]
    public void SetPlayer2Owner(int x, int y, int z)
    {
        if (!IsOnBoard(x, y, z) || Nodes[x, y, z].OwnerPlayerState != Flags_Players.None) return;

        Nodes[x, y, z].OwnerPlayerState = Flags_Players.Player2;
    }

    /// <summary>
    /// Bounds come from the array itself, so every dimension must be in 0–2.
    /// </summary>
    private bool IsOnBoard(int x, int y, int z)
    {
        return x >= 0 && x < Nodes.GetLength(0) &&
               y >= 0 && y < Nodes.GetLength(1) &&
               z >= 0 && z < Nodes.GetLength(2);
    }

    public void SetPlayerAIOwner(int x, int y, int z)
    {
        Nodes[x, y, z].OwnerPlayerState = Flags_Players.AI;
    }

    /// <summary>
    /// Does not set ownership. RunScore reads the line counts as soon as it starts, so the node's
    /// owner must already be set before this call for a new line to be scored.
    /// </summary>
    public void PlaceNodeForPlayer1(Vector3 position, int nodeX, int nodeY, int nodeZ)
    {
        Instantiate(ThemeLevelData.Instance.Effect_Placement_Player1, position, Quaternion.identity);
        Nodes[nodeX, nodeY, nodeZ].NodeObject =
            (GameObject) Instantiate(ThemeLevelData.Instance.NodePlayer1Object, position, Quaternion.identity);

        // The clip plays at the world origin rather than at the piece.
        if (!Prefs.Options.MuteSfx)
            AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Placment_Player1, Vector3.zero);

        // Set score
        StartCoroutine(RunScore());
    }

    /// <summary>
    /// Same steps as the Player1 path, using the Player2 prefab, effect and clip.
    /// </summary>
    public void PlaceNodeForPlayer2Local(Vector3 position, int nodeX, int nodeY, int nodeZ)
    {
        Instantiate(ThemeLevelData.Instance.Effect_Placement_Player2, position, Quaternion.identity);
        Nodes[nodeX, nodeY, nodeZ].NodeObject =
            (GameObject) Instantiate(ThemeLevelData.Instance.NodePlayer2Object, position, Quaternion.identity);

        if (!Prefs.Options.MuteSfx)
            AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Placment_Player2, Vector3.zero);

        // Set score
        StartCoroutine(RunScore());
    }

    /// <summary>
    /// Network entry point for a remote player's or the AI's move. It drops off-board coordinates
    /// before starting any coroutine, so the delayed placement never indexes out of range.
    /// </summary>
    [RPC]
    public void PlaceNodeForPlayer2AndAI(Vector3 position, int nodeX, int nodeY, int nodeZ)
    {
        if (!IsOnBoard(nodeX, nodeY, nodeZ)) return;

        // EnableAICam chooses the slow camera sequence; either path ends in RunScore.
        if (Prefs.Options.EnableAICam) StartCoroutine(PlaceNodeCamFX(position, nodeX, nodeY, nodeZ));
        else StartCoroutine(PlaceNodeNoCamFX(position, nodeX, nodeY, nodeZ));
    }

    /// <summary>
    /// Steps run strictly in order: move the camera height, turn its yaw, zoom in, show the AI
    /// effect, place the Player2 piece, zoom back out, then score. The camera position and yaw are
    /// left where they ended.
    /// </summary>
    private IEnumerator PlaceNodeCamFX(Vector3 position, int nodeX, int nodeY, int nodeZ)
    {
        var toYPos = Nodes[nodeX, nodeY, nodeZ].yPosAI;
        var toYRot = Nodes[nodeX, nodeY, nodeZ].yRotAI;
        // Moves 0.1 per frame until within 0.3 of the target. Going from 1 toward -1, it stops
        // near -0.8 after about 18 frames.
        while (CameraSystem.Instance.transform.position.y >= toYPos + 0.3f ||
               CameraSystem.Instance.transform.position.y <= toYPos - 0.3f)
        {
            var newCamPosY = Mathf.MoveTowards(CameraSystem.Instance.transform.position.y, toYPos, 0.1f);
            CameraSystem.Instance.transform.position = new Vector3(CameraSystem.Instance.transform.position.x, newCamPosY,
                CameraSystem.Instance.transform.position.z);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.2f);

        // MoveTowards works on the raw 0–360 euler value without wrapping. Going from 350 to 45,
        // it turns down through about 305 degrees at 3 per frame, roughly 100 frames, rather than
        // crossing 0.
        while (CameraSystem.Instance.transform.rotation.eulerAngles.y >= toYRot + 0.3f ||
               CameraSystem.Instance.transform.rotation.eulerAngles.y <= toYRot - 0.3f)
        {
            var newCamRotY = Mathf.MoveTowards(CameraSystem.Instance.transform.rotation.eulerAngles.y, toYRot, 3);
            CameraSystem.Instance.transform.eulerAngles = new Vector3(
                CameraSystem.Instance.transform.rotation.eulerAngles.x, newCamRotY,
                CameraSystem.Instance.transform.rotation.eulerAngles.z);
            yield return new WaitForEndOfFrame();
        }

        // Narrows the field of view by 2 per frame; from 60 to 40 that takes 10 frames.
        while (Camera.main.fieldOfView > 40)
        {
            Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 40, 2);
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.5f);

        // The AI effect appears half a second before the piece itself, on both paths.
        Instantiate(ThemeLevelData.Instance.Effect_Placement_AI, position, Quaternion.identity);

        yield return new WaitForSeconds(0.5f);

        Instantiate(ThemeLevelData.Instance.Effect_Placement_Player2, position, Quaternion.identity);
        Nodes[nodeX, nodeY, nodeZ].NodeObject =
            (GameObject) Instantiate(ThemeLevelData.Instance.NodePlayer2Object, position, Quaternion.identity);

        if (!Prefs.Options.MuteSfx)
            AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Placment_Player2, Vector3.zero);

        yield return new WaitForSeconds(0.5f);

        // Restores the field of view to 60 before scoring, so the score ticks play with the normal
        // view.
        while (Camera.main.fieldOfView < 60)
        {
            Camera.main.fieldOfView = Mathf.MoveTowards(Camera.main.fieldOfView, 60, 2);
            yield return new WaitForEndOfFrame();
        }

        // The node object exists by this point, but ownership must have been set separately, as in
        // the Player1 path.
        StartCoroutine(RunScore());
    }

    /// <summary>
    /// Same sequence without moving the camera: 0.5 s, AI effect, 0.5 s, piece and sound, 0.5 s,
    /// then scoring, about 1.5 s in all.
    /// </summary>
    private IEnumerator PlaceNodeNoCamFX(Vector3 position, int nodeX, int nodeY, int nodeZ)
    {
        yield return new WaitForSeconds(0.5f);

        Instantiate(ThemeLevelData.Instance.Effect_Placement_AI, position, Quaternion.identity);

        yield return new WaitForSeconds(0.5f);

        Instantiate(ThemeLevelData.Instance.Effect_Placement_Player2, position, Quaternion.identity);
        Nodes[nodeX, nodeY, nodeZ].NodeObject =
            (GameObject) Instantiate(ThemeLevelData.Instance.NodePlayer2Object, position, Quaternion.identity);

        if (!Prefs.Options.MuteSfx)
            AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Placment_Player2, Vector3.zero);

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(RunScore());
    }


    /// <summary>
    /// Counts up from MatchCore's stored round score to the current line count, one point every 0.2
    /// s. For example, a stored 2 against 4 owned lines gives two ticks, 0.4 s. If the count is not
    /// higher, no tick runs and the turn still ends.
    /// </summary>
    private IEnumerator RunScore()
    {
        // Lets other code tell that the score animation and the end of the turn are still pending.
        IsBusy = true;

        // The new totals are read once, here, so ownership changes made during the animation are
        // not scored until the next run.
        var curPlayer1Score = MatchCore.Instance.Player1CurRoundScore;
        var curPlayer2Score = MatchCore.Instance.Player2CurRoundScore;
        var newPlayer1Score = GetPlayer1LineCount();
        var newPlayer2Score = GetPlayer2AILineCount();

        // Only the side in Global.Flags.CurPlayer is scored. None skips straight to EndTurn.
        switch (Global.Flags.CurPlayer)
        {
            case Flags_Players.None:
                break;
            case Flags_Players.Player1:
                while (curPlayer1Score < newPlayer1Score)
                {
                    curPlayer1Score += 1;

                    // Each tick also records a line in the player's profile slot; -1 means no slot
                    // is assigned.
                    if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
                        Prefs.Profiles.Slots.AddLine(Prefs.Profiles.GetPlayer1SlotIndex());

                    if (!Prefs.Options.MuteSfx)
                        AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Line, Vector3.zero, 0.6f);

                    MatchCore.Instance.Player1CurRoundScore = curPlayer1Score;
                    yield return new WaitForSeconds(0.2f);
                }

                break;
            case Flags_Players.Player2:
                while (curPlayer2Score < newPlayer2Score)
                {
                    curPlayer2Score += 1;

                    if (Prefs.Profiles.GetPlayer2SlotIndex() != -1)
                        Prefs.Profiles.Slots.AddLine(Prefs.Profiles.GetPlayer2SlotIndex());

                    if (!Prefs.Options.MuteSfx)
                        AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Line, Vector3.zero, 0.6f);

                    MatchCore.Instance.Player2CurRoundScore = curPlayer2Score;
                    yield return new WaitForSeconds(0.2f);
                }

                break;
            // The AI shares Player2's score but records nothing in any profile.
            case Flags_Players.AI:
                while (curPlayer2Score < newPlayer2Score)
                {
                    curPlayer2Score += 1;

                    if (!Prefs.Options.MuteSfx)
                        AudioSource.PlayClipAtPoint(ThemeLevelData.Instance.Audio_Line, Vector3.zero, 0.6f);

                    MatchCore.Instance.Player2CurRoundScore = curPlayer2Score;
                    yield return new WaitForSeconds(0.2f);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // EndTurn runs before IsBusy is cleared.
        MatchCore.Instance.EndTurn();

        IsBusy = false;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Needs the node's NodeObject to be set and to carry an Animator; every exit effect calls this
    /// for all 27 nodes.
    /// </summary>
    private void RunNodeExit(Node node)
    {
        node.NodeObject.GetComponent<Animator>().SetTrigger("Exit");
    }

    /// <summary>
    /// A fresh System.Random picks one of the four exit animations (0–3); each of them finishes
    /// with DestroyNodes.
    /// </summary>
    public void ClearNodes()
    {
        // Next(4) returns 0 to 3, so every case in the switch below can be reached.
        var animationType = new System.Random().Next(4);

        switch (animationType)
        {
            case 0:
                StartCoroutine(EffectExitForEach());
                break;
            case 1:
                StartCoroutine(EffectExitTopToBottom());
                break;
            case 2:
                StartCoroutine(EffectExitBottomToTop());
                break;
            case 3:
                StartCoroutine(EffectExitSpiral());
                break;
        }
    }

    /// <summary>
    /// foreach over a 3D array runs with the last index fastest: [0,0,0], [0,0,1], [0,0,2], [0,1,0]
    /// and so on. With 27 nodes 0.05 s apart, about 1.35 s passes before the destroy.
    /// </summary>
    private IEnumerator EffectExitForEach()
    {
        // The wait follows every node, including the last one, before DestroyNodes runs.
        foreach (var node in Nodes)
        {
            RunNodeExit(node);
            yield return new WaitForSeconds(0.05f);
        }

        DestroyNodes();
    }

    /// <summary>
    /// Layer index 2 is the highest (PosY +2), so the top nine nodes exit together, with 0.5 s
    /// between layers and 1.5 s in total.
    /// </summary>
    private IEnumerator EffectExitTopToBottom()
    {
        // These nested loops only change x and z, so the middle index picks the layer.
        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 2, z]);

        yield return new WaitForSeconds(.5f);

        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 1, z]);

        yield return new WaitForSeconds(.5f);

        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 0, z]);

        yield return new WaitForSeconds(.5f);

        DestroyNodes();
    }

    private IEnumerator EffectExitBottomToTop()
    {
        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 0, z]);

        yield return new WaitForSeconds(.5f);

        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 1, z]);

        yield return new WaitForSeconds(.5f);

        for (var xx = 0; xx < 3; xx++)
        for (var z = 0; z < 3; z++)
            RunNodeExit(Nodes[xx, 2, z]);

        yield return new WaitForSeconds(.5f);

        DestroyNodes();
    }

    /// <summary>
    /// Works through one layer at a time from the bottom. In each layer it goes around the eight
    /// outer cells, then the centre cell, 0.05 s apart.
    /// </summary>
    private IEnumerator EffectExitSpiral()
    {
        RunNodeExit(Nodes[0, 0, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 0, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 0, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 0, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 0, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 0, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 0, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 0, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 0, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 1, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 1, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 1, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 1, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 1, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 1, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 1, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 1, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 1, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 2, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 2, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 2, 0]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 2, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[2, 2, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 2, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 2, 2]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[0, 2, 1]);
        yield return new WaitForSeconds(.05f);
        RunNodeExit(Nodes[1, 2, 1]);

        yield return new WaitForSeconds(.05f);

        DestroyNodes();
    }

    /// <summary>
    /// Clears both the object references and the ownership on every node, so HasAvailableSlots and
    /// IsAllNodesClear report an empty board again.
    /// </summary>
    private void DestroyNodes()
    {
        // Collected before any destruction. Every scene object with this tag is removed, whether
        // or not a Node refers to it.
        var tags = GameObject.FindGameObjectsWithTag("NodeObject");

        foreach (var node in Nodes)
        {
            node.NodeObject = null;
            node.OwnerPlayerState = Flags_Players.None;
        }

        // Unity's Destroy takes effect at the end of the frame, after the references above are
        // already null.
        foreach (var tag in tags) Destroy(tag);
    }
}
