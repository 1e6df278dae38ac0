/*
 * Drives the match scene as a state machine. Start reads the uidata layout, sets up the 1080x1920
 * scaling matrix, maps the stored game mode onto Global.Flags.CurGameModeFlag, initializes the
 * five state logic objects and enters MatchConfig. OnGUI forwards to the logic for
 * Global.States.CurGameMatchState and, when error is set, draws a full-screen message with a Home
 * button on top. EndTurn, also callable as an RPC, passes the turn to the other side, then either
 * closes the round once NodeSystem has no free slots or lets AIPlayer move when the turn has gone
 * to the AI.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// The match scene core. this is the class that runs the match scene by controlling states.
/// </summary>
public class MatchCore : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Set as the first step of Start, so the Initialize and Enter calls made later in Start can
    /// already reach it.
    /// </summary>
    public static MatchCore Instance;

    public static TextAsset UI_TextAsset;

    /// <summary>
    /// Static, so the round counter and the limit outlive this component and keep their values
    /// across scene loads unless something resets them; IsMatchFinnished compares the two.
    /// </summary>
    public static int CurRound = 1;
    public static int MaxRounds = 2;

    /// <summary>
    /// The stored game mode flag as text; Start lowercases it and maps it back onto
    /// Global.Flags.CurGameModeFlag.
    /// </summary>
    public static string MatchType
    {
        get
        {
            return Prefs.MatchOptions.GetGameModeFlag().ToString();
        }
    }

    public XDocument Ui_Data;
    public GUISkin Skin_Match;

    public GUISkin Skin_Theme;
    public GUISkin Skin_Default;

    public Texture2D P1InRoundScore, P2InRoundScore, InRoundTurnHeaderP1, InRoundTurnHeaderP2;
    public Texture2D StarP1, StarP2;
    public GUIStyle LabelPrefix, LabelSufix;

    public Texture2D ResultsPopup, ResultsPopupContainer, RoundResultsPopupCaption, MatchResultsPopupCaption;

    public GUIStyle Style_Button_Default, Style_Label_Header, Style_Toggle;
    public GUIStyle Style_Player1Name;
    public GUIStyle Style_Player2Name;
    public GUIStyle Style_Player1Score;
    public GUIStyle Style_Player2Score;
    public GUIStyle Style_Button_NextRound;
    public GUIStyle Style_Button_MatchResults;
    public GUIStyle Style_Button_PlayAgain;
    public GUIStyle Style_Button_Quit;

    public Texture2D ImagePauseHeader, ImagePauseContainer, ImagePauseInvertCamText, ImagePauseActionCamText;
    public GUIStyle StylePauseToggleInvertCam, StylePauseToggleActionCam, StylePauseToggleMuteSFX, StylePauseToggleMuteMusic, StylePauseButtonResume, StylePauseButonQuit, StyleButtonPause;

    public Texture2D Background;

    /// <summary>
    /// Per-player scores, kept separately for the current round and for the match as a whole.
    /// </summary>
    public int Player1CurRoundScore = 0;
    public int Player2CurRoundScore = 0;
    public int Player1TotalScore = 0;
    public int Player2TotalScore = 0;

    private readonly StateLogic_GameMatchConfig _logicGameMatchConfig = new StateLogic_GameMatchConfig();
    private readonly StateLogic_InRound _logicInRound = new StateLogic_InRound();
    private readonly StateLogic_RoundResults _logicRoundResults = new StateLogic_RoundResults();
    private readonly StateLogic_Paused _logicPaused = new StateLogic_Paused();
    private readonly StateLogic_MatchResults _logicMatchResults = new StateLogic_MatchResults();

	/// <summary>
	/// Looked up by tag in Awake; the home scene keeps an object with this tag alive across scene
	/// loads.
	/// </summary>
	public GameObject NetworkGameObject;
    public GUISkin defaultSkin;
    /// <summary>
    /// When true, OnGUI covers the screen with message and a button that returns to the home scene.
    /// </summary>
    public bool error ;
    public string message;
    #endregion Fields

    private void Awake() 
    {
        NetworkGameObject = GameObject.FindGameObjectWithTag("NetObject");
    }

    /// <summary>
    /// Will return true if the match is over. (Max rounds is reached)
    /// </summary>
    public bool IsMatchFinnished
    {
        get
        {
            // Uses equality: with the defaults CurRound 1 and MaxRounds 2 it is false during round
            // 1 and true once CurRound becomes 2.
            return CurRound == MaxRounds;
        }
    }

    /// <summary>
    /// Returns true if the round is over (There is no more slots available)
    /// </summary>
    public bool IsRoundFinnished
    {
        get
        {
            // The round counts as over as soon as NodeSystem reports no free slot.
            return !NodeSystem.Instance.HasAvailableSlots; 
        }
    }

    /// <summary>
    /// Gets an element defined in uidata.xml associated with the given name and returns its rect. 
    /// </summary>
    public Rect GetUIElementRect(string name)
    {
        // Same lookup as the home scene's: the first root child whose name attribute matches. An
        // unmatched name leaves element null, and building the Rect then throws.
        var element = Ui_Data.Root.Elements().FirstOrDefault(x => x.Attribute("name").Value == name);
        return new Rect(Convert.ToSingle(element.Attribute("x").Value),
                        Convert.ToSingle(element.Attribute("y").Value),
                        Convert.ToSingle(element.Attribute("w").Value),
                        Convert.ToSingle(element.Attribute("h").Value));
    }

    #region Unity Methods

    /// <summary>
    /// The start method will be called after Awake (optional for components) for the first frame.
    /// </summary>
    private void Start()
    {
        Instance = this;

        // Needs at least one AudioSource on this object. The first one starts playing and is then
        // muted when music is switched off, so it keeps playing silently rather than stopping.
        GetComponents<AudioSource>()[0].Play();
        GetComponents<AudioSource>()[0].mute = Prefs.Options.MuteMusic;

        // Read the ui data from the xml resource.
        Ui_Data = XDocument.Parse((Resources.Load("uidata") as TextAsset).text);
        // Records the GUI matrix before OnGUI replaces it. UIScaled marks screens no wider than
        // 1080 pixels, and the scale is screen size over 1080x1920; a 720x1280 screen gives about
        // 0.667 on both axes.
        Global.GUIDefaultMatrix4X4 = GUI.matrix;

        Global.UIScaled = Screen.width <= 1080;
        Global.ScalingMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1080f, Screen.height / 1920f, 1f));
        
        // Process the matchtype string and get the game mode.
        switch (MatchType.ToLower())
        {
            // Matching is case-insensitive through ToLower; a mode string other than these four
            // leaves CurGameModeFlag as it was.
            case "human":
                Global.Flags.CurGameModeFlag = Flags_GameMode.Human;
                break;
            case "ai":
                Global.Flags.CurGameModeFlag = Flags_GameMode.AI;
                break;
            case "wifi":
                Global.Flags.CurGameModeFlag = Flags_GameMode.Wifi;
                break;
            case "online":
                Global.Flags.CurGameModeFlag = Flags_GameMode.Online;
                break;
        }
        // Each state should be set up here.
        _logicGameMatchConfig.Initialize();
        // All five logic objects are set up here, before ChangeState enters MatchConfig and before
        // OnGUI can reach any of them.
        _logicInRound.Initialize();
        _logicRoundResults.Initialize();
        _logicMatchResults.Initialize();
        _logicPaused.Initialize();

        // Open the match's config screen.
        ChangeState(States_GameMatch.MatchConfig);
    }

    /// <summary>
    /// The main GUI renderer.
    /// </summary>
    private void OnGUI()
    {
        // From here on, rects are in 1080x1920 layout units, including the error overlay's
        // full-screen box.
        GUI.matrix = Global.ScalingMatrix;
        switch (Global.States.CurGameMatchState)
        {
            case States_GameMatch.None:
                break;
            case States_GameMatch.MatchConfig:
                _logicGameMatchConfig.OnGUI();
                break;
            case States_GameMatch.InRound:
                _logicInRound.OnGUI();
                break;
            case States_GameMatch.RoundResults:
                _logicRoundResults.OnGUI();
                break;
            case States_GameMatch.MatchResults:
                _logicMatchResults.OnGUI();
                break;
            case States_GameMatch.Paused:
                _logicPaused.OnGUI();
                break;
            // ExitConfirm has no logic object, so in that state only the error overlay, if set, is
            // drawn.
            case States_GameMatch.ExitConfirm:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Drawn after the state's GUI so it sits on top of it.
        if(error)
        {
            GUI.skin = defaultSkin;
            GUI.Box(new Rect(0,0,1080,1920),"");
            GUILayout.Label(message,GUILayout.Width(1080));
            // Loads the home scene and then closes the connection the mode used: Photon for
            // Online, Unity's built-in Network for Wifi; Human and AI games close nothing.
            if(GUILayout.Button("Home",GUILayout.Width(1080)))
            {
                Application.LoadLevel("Home");
                if(Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
                {
                    PhotonNetwork.Disconnect();
                }
                else if(Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
                {
                    Network.Disconnect();
                }
            }
        }
    }

    #endregion Unity Methods

    #region Controls
    
    /// <summary>
    /// Changes the current state to the given one.
    /// </summary>
    /// <param name="newState"></param>
    public void ChangeState(States_GameMatch newState)
    {
        // Starts the state's Enter coroutine, which runs to its first yield immediately, and then
        // records the state. ExitConfirm only records the state, and None leaves the current state
        // unchanged.
        switch (newState)
        {
            case States_GameMatch.None:
                break;
            case States_GameMatch.MatchConfig:
                StartCoroutine(_logicGameMatchConfig.Enter());
                Global.States.CurGameMatchState = States_GameMatch.MatchConfig;
                break;
            case States_GameMatch.InRound:
                StartCoroutine(_logicInRound.Enter());
                Global.States.CurGameMatchState = States_GameMatch.InRound;
                break;
            case States_GameMatch.RoundResults:
                StartCoroutine(_logicRoundResults.Enter());
                Global.States.CurGameMatchState = States_GameMatch.RoundResults;
                break;
            case States_GameMatch.MatchResults:
                StartCoroutine(_logicMatchResults.Enter());
                Global.States.CurGameMatchState = States_GameMatch.MatchResults;
                break;
            case States_GameMatch.Paused:
                StartCoroutine(_logicPaused.Enter());
                Global.States.CurGameMatchState = States_GameMatch.Paused;
                break;
            case States_GameMatch.ExitConfirm:
                Global.States.CurGameMatchState = States_GameMatch.ExitConfirm;
                break;
            default:
                throw new ArgumentOutOfRangeException("newState");
        }
    }

    /// <summary>
    /// This method makes sure that we end the turn at the right time and handles the end of turn logic.
    /// </summary>
    [RPC]
    public void EndTurn()
     {
        #region Turn End Checks
        // In AI games the turn swaps between Player1 and AI, otherwise between Player1 and
        // Player2; any value other than Player1 hands the turn back to Player1.
        if (Global.Flags.CurGameModeFlag == Flags_GameMode.AI)
        {
            Global.Flags.CurPlayer = Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.AI : Flags_Players.Player1;
        }
        else
        {
            Global.Flags.CurPlayer = Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.Player2 : Flags_Players.Player1;
        }
        #endregion Turn End Checks

        // Checked after the swap. When no slot is left, the exit flag is set before Exit starts,
        // so the InRound exit sees RoundResults as its target, and the AI is not asked to move.
        if (IsRoundFinnished)
        {
            _logicInRound._exitFlags = StateLogic_InRound.ExitFlags.RoundResults;
            StartCoroutine(_logicInRound.Exit());
        }
        else
        {
           
            // Only when the swap lands on the AI does this call start its move straight away.
            if (Global.Flags.CurPlayer == Flags_Players.AI)
            {
                
                AIPlayer.DoTurn();
            }
        }
    }

    #endregion Controls
}
