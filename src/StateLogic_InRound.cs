/*
 * Runs the in-round HUD of a match: each OnGUI call draws the current player's turn bar and name,
 * both players' round scores and a pause button. In Wifi or Online mode it also draws a full-area
 * waiting message while this peer's waiting flag is set. Initialize must run first, since every
 * other method uses the components it builds. Enter and Exit start each component's fade coroutine
 * and send buffered RPCs to the other peers, carrying false on entry and true on exit. Pressing
 * pause stores Paused in _exitFlags and starts Exit, which then asks MatchCore to change state.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Matching state logic
/// </summary>
public class StateLogic_InRound : MatchState
{
    /// <summary>
    /// Enum of Exit states
    /// </summary>
    public enum ExitFlags
    {
        None,
        Paused,
        RoundResults
    }


	/// <summary>
	/// Read by Exit to pick the next match state; None only hides the HUD. The pause button is the
	/// one place in this class that assigns it, so RoundResults must be set from outside before
	/// Exit runs.
	/// </summary>
	public ExitFlags _exitFlags;

	public GUIImage _p1InRoundScore;
	public GUIImage _p2InRoundScore;

	public GUIImage _InRoundTurnHeaderP1;
	public GUIImage _InRoundTurnHeaderP2;

	public GUILabelProperty _player1Name;
	public GUILabelProperty _player2Name;

	public GUILabelProperty _player1Score;
	public GUILabelProperty _player2Score;

	public GUIButton _pause;


    
    /// <summary>
    /// Looks a style up by name in MatchCore's default skin; used here for the waiting overlay.
    /// </summary>
    private GUIStyle getDefaultStyle(string name)
    {
        return MatchCore.Instance.Skin_Default.GetStyle(name);
    }

    public void Initialize()
    {
        // Every component takes its rectangle from a named layout entry and fades on both entry
        // and exit.
        this._p1InRoundScore = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.hud.images_score_background_container_player1"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.P1InRoundScore);
        this._p2InRoundScore = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.hud.images_score_background_container_player2"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.P2InRoundScore);

        this._InRoundTurnHeaderP1 = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.hud.images_blue_bar_player1"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.InRoundTurnHeaderP1);
        this._InRoundTurnHeaderP2 = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.hud.images_red_bar_player2"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.InRoundTurnHeaderP2);

        // Both name labels share one rectangle; OnGUI draws at most one of them per call, chosen
        // by the current player, so they never overlap.
        this._player1Name = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("ingame.hud.images_opponents_turn_header"), Prefs.Profiles.GetPlayer1Name(), MatchCore.Instance.Style_Player1Name, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        this._player2Name = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("ingame.hud.images_opponents_turn_header"), Prefs.Profiles.GetPlayer2Name(), MatchCore.Instance.Style_Player2Name, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        // Scores start as "0"; OnGUI overwrites the text from MatchCore on every call.
        this._player1Score = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("ingame.hud.images_score_yours_dummy_text"), "0", MatchCore.Instance.Style_Player1Score, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
        this._player2Score = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("ingame.hud.images_score_opponent_dummy_text"), "0", MatchCore.Instance.Style_Player2Score, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        // The callback records Paused before starting Exit, because Exit reads _exitFlags to
        // decide which state to switch to.
        this._pause = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.hud.buttons_pause_up"), "", MatchCore.Instance.StyleButtonPause, () => { this._exitFlags = ExitFlags.Paused; MatchCore.Instance.StartCoroutine(Exit()); }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
    }

    public void OnGUI()
    {
        #region Indicators
        // AI turns reuse player 2's bar and name, so a match against the AI shows the same
        // indicator as a second human. An unknown value throws instead of drawing nothing.
        switch (Global.Flags.CurPlayer)
        {
            case Flags_Players.None:
                break;
            case Flags_Players.Player1:
                this._InRoundTurnHeaderP1.Draw();
                this._player1Name.Draw();
                break;
            case Flags_Players.Player2:
                this._InRoundTurnHeaderP2.Draw();
                this._player2Name.Draw();
                break;
		case Flags_Players.AI:
				this._InRoundTurnHeaderP2.Draw();
				this._player2Name.Draw();
				break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        #endregion

        #region Scores
        this._p1InRoundScore.Draw();
        this._p2InRoundScore.Draw();

        // Text is rebuilt from MatchCore on every call, so a score change shows on the next GUI
        // pass without any event.
        this._player1Score.Text = MatchCore.Instance.Player1CurRoundScore.ToString();
        this._player1Score.Draw();

        this._player2Score.Text = MatchCore.Instance.Player2CurRoundScore.ToString();
        this._player2Score.Draw();
        #endregion


		// Wifi mode uses Unity's built-in Network and Online mode uses PhotonNetwork; in both, the
		// host checks WaitingForClient and the other peer checks WaitingForServer. The box spans
		// 1080 by 1920 units from the origin. It covers the indicators and scores drawn before it,
		// while the pause button drawn afterwards stays on top.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi) 
		{
			if (Network.isServer) 
			{
				if (Global.WaitingForClient == true) 
				{
					GUI.Box(new Rect(0.0f, 0.0f, 1080f, 1920f ), "Waiting for orther player...", getDefaultStyle("default_label_sub"));
				}
			}

			if (Network.isClient) 
			{
				if (Global.WaitingForServer == true) 
				{
					GUI.Box(new Rect(0.0f, 0.0f, 1080f, 1920f ), "Waiting for orther player...", getDefaultStyle("default_label_sub"));
				}
			}
		}

		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online) 
		{
			if (PhotonNetwork.isMasterClient)
			{
				if (Global.WaitingForClient == true) 
				{
					GUI.Box(new Rect(0.0f, 0.0f, 1080f, 1920f ), "Waiting for orther player...", getDefaultStyle("default_label_sub"));
				}
			}

			if (PhotonNetwork.isNonMasterClientInRoom)
			{
				if (Global.WaitingForServer == true) 
				{
					GUI.Box(new Rect(0.0f, 0.0f, 1080f, 1920f ), "Waiting for orther player...", getDefaultStyle("default_label_sub"));
				}
			}
		}

        #region Controls
        this._pause.Draw();

        #endregion
    }

    public IEnumerator Enter()
    {
        // Player 2's name is reread on every Enter, while player 1's keeps the text read in
        // Initialize.
        this._player2Name.Text = Prefs.Profiles.GetPlayer2Name();

		// On entry each peer sends false for its own role's flag to the others. OthersBuffered
		// keeps the call, so a peer that connects later still receives it. Exit sends true through
		// the same calls.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi) 
		{
			if (Network.isServer) 
			{
				OfflineNetworking.Instance.networkView.RPC("SetWaitingServer", RPCMode.OthersBuffered, false);
			}

			if (Network.isClient) 
			{
				OfflineNetworking.Instance.networkView.RPC("SetWaitingClient", RPCMode.OthersBuffered, false);
			}
		}
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online) 
		{
			if (PhotonNetwork.isMasterClient)
			{
				OnlineNetworking.Instance.photonView.RPC("SetWaitingServer", PhotonTargets.OthersBuffered, false);
			}
			
			if (PhotonNetwork.isNonMasterClientInRoom)
			{
				OnlineNetworking.Instance.photonView.RPC("SetWaitingClient", PhotonTargets.OthersBuffered, false);
			}
		}

        // Fades are started, not awaited: StartCoroutine returns at each component's first yield,
        // so all components fade in together.
        MatchCore.Instance.StartCoroutine(this._InRoundTurnHeaderP1.Enter());
        MatchCore.Instance.StartCoroutine(this._InRoundTurnHeaderP2.Enter());

        MatchCore.Instance.StartCoroutine(this._p1InRoundScore.Enter());
        MatchCore.Instance.StartCoroutine(this._p2InRoundScore.Enter());

        MatchCore.Instance.StartCoroutine(this._player1Name.Enter());
        MatchCore.Instance.StartCoroutine(this._player2Name.Enter());

        MatchCore.Instance.StartCoroutine(this._player1Score.Enter());
        MatchCore.Instance.StartCoroutine(this._player2Score.Enter());

        MatchCore.Instance.StartCoroutine(this._pause.Enter());

        // Enter itself finishes after one end-of-frame wait, however long the fades take.
        yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
		// Sends true where Enter sent false, so the pair of calls brackets the time this peer
		// spends in the round.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi) 
		{
			if (Network.isServer) 
			{
				OfflineNetworking.Instance.networkView.RPC("SetWaitingServer", RPCMode.OthersBuffered, true);
			}

			if (Network.isClient) 
			{
				OfflineNetworking.Instance.networkView.RPC("SetWaitingClient", RPCMode.OthersBuffered, true);
			}
		}
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online) 
		{
			if (PhotonNetwork.isMasterClient)
			{
				OnlineNetworking.Instance.photonView.RPC("SetWaitingServer", PhotonTargets.OthersBuffered, true);
			}
			
			if (PhotonNetwork.isNonMasterClientInRoom)
			{
				OnlineNetworking.Instance.photonView.RPC("SetWaitingClient", PhotonTargets.OthersBuffered, true);
			}
		}


        // Fade-outs are only started, so the state change below happens in the same frame rather
        // than after they finish.
        MatchCore.Instance.StartCoroutine(this._InRoundTurnHeaderP1.Exit());
        MatchCore.Instance.StartCoroutine(this._InRoundTurnHeaderP2.Exit());

        MatchCore.Instance.StartCoroutine(this._p1InRoundScore.Exit());
        MatchCore.Instance.StartCoroutine(this._p2InRoundScore.Exit());

        MatchCore.Instance.StartCoroutine(this._player1Name.Exit());
        MatchCore.Instance.StartCoroutine(this._player2Name.Exit());

        MatchCore.Instance.StartCoroutine(this._player1Score.Exit());
        MatchCore.Instance.StartCoroutine(this._player2Score.Exit());

        MatchCore.Instance.StartCoroutine(this._pause.Exit());



        // None leaves the state unchanged; Paused and RoundResults hand control to
        // MatchCore.ChangeState.
        switch (_exitFlags)
        {
            case ExitFlags.None:
                break;
            case ExitFlags.Paused:
                MatchCore.Instance.ChangeState(States_GameMatch.Paused);
                break;
            case ExitFlags.RoundResults:
                MatchCore.Instance.ChangeState(States_GameMatch.RoundResults);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        yield return new WaitForEndOfFrame();
    }
}
