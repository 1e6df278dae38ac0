/*
 * Drives the pre-match setup screen. In Online and Wifi modes it shows both players' ready flags,
 * which are held on the NetCore component of MatchCore's network object, and lets the local player
 * flip their own flag; the new value is sent to the peer as a buffered RPC. In AI and Human modes
 * it shows a start button instead. Enter starts the ReadyStart polling coroutine for networked
 * modes, and that coroutine runs Exit once both flags are set. Exit branches on _exitFlags, so
 * every caller sets that field before starting it.
 */
using UnityEngine;
using System.Collections;
using Object = UnityEngine.Object;

public class StateLogic_GameMatchConfig : MatchState
{

    //Controls
private enum ExitFlags { None, Start, Quit }
	/// <summary>
	/// Action for the next Exit call; with None, Exit only clears the ready flags and then
	/// finishes.
	/// </summary>
	private ExitFlags _exitFlags = ExitFlags.None;

	private bool _isReady = false;
	private bool _isReadyToggle = false;



	//Rendering Controls
	private GUIStyle getStyle(string name)
	{ return MatchCore.Instance.Skin_Match.GetStyle(name); }

	private GUIStyle getDefaultStyle(string name)
	{ return MatchCore.Instance.Skin_Default.GetStyle(name); }



	//Generic Controls
	public void Initialize()
	{
		
	}
	
	public void OnGUI()
	{
	// Full-screen box covering the 1080x1920 area that every control below is sized to.
	GUI.Box(new Rect(0,0, 1080,1920), string.Empty);
	
		// The ready status and the toggle appear only in networked modes, where both peers' flags
		// live on NetCore.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online || Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
		{
			if (MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady) 
			{ 
				// GUI.color tints every control drawn after it until it is set again, so each
				// label sets its own color.
				GUI.color = Color.green; 
				GUILayout.Label("I'm Ready", getDefaultStyle("default_label_sub"), GUILayout.Width(1080));
			}
			else 
			{
				GUI.color = Color.red;
				GUILayout.Label("I'm not Ready", getDefaultStyle("default_label_sub"), GUILayout.Width(1080));
			}
			
			if (MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsOtherReady) 
			{ 
				GUI.color = Color.green;
					
				GUILayout.Label("Opponent Is Ready", getDefaultStyle("default_label_sub"), GUILayout.Width(1080));
			}
			else 
			{ 
				GUI.color = Color.red;
				
					GUILayout.Label("Waiting for Opponent...", getDefaultStyle("default_label_sub"), GUILayout.Width(1080));
			}

			// Toggle ready state
			GUI.color = Color.white;
			// The caption is the local flag printed as True or False. The color is reset to white
			// before this button so the red or green of the labels doesn't tint it.
			if (GUILayout.Button(MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady.ToString(), getStyle("ready"), GUILayout.Width(1080), GUILayout.Height(200)))
			{

				// The local flag is flipped first and the new value is sent afterwards; a buffered
				// target keeps the call queued for peers that connect later.
				MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady = !MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady;

				// Online mode sends through the PhotonView and Wifi mode through the NetworkView,
				// both calling the same SetReadyRPC name with the new flag.
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
					MatchCore.Instance.NetworkGameObject.GetComponent<PhotonView>().RPC ("SetReadyRPC", PhotonTargets.OthersBuffered, MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady);

				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
					MatchCore.Instance.NetworkGameObject.GetComponent<NetworkView> ().RPC ("SetReadyRPC", RPCMode.OthersBuffered, MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady);
				
			}
		}

		// Local modes need no handshake: the start button sets Start and runs Exit directly.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.AI || Global.Flags.CurGameModeFlag == Flags_GameMode.Human)
		{
			// Pushes the start button 860 pixels down the layout column.
			GUILayout.Space(860);
			if (GUILayout.Button(string.Empty, getStyle("start"), GUILayout.Width(1080), GUILayout.Height(200)))
			{
				_exitFlags = ExitFlags.Start;
				MatchCore.Instance.StartCoroutine(Exit());
			}
		}

		GUILayout.Space(20);
		// The exit button is shown in every mode and sets Quit before starting Exit, because Exit
		// reads the flag when it runs.
		if (GUILayout.Button("Exit", getStyle("default_button"), GUILayout.Width(1080), GUILayout.Height(200)))
		{
			_exitFlags = ExitFlags.Quit;
			MatchCore.Instance.StartCoroutine(Exit());
		}
	}

	/// <summary>
	/// Polls once a second until both the local and the opponent flags are true. It then clears
	/// both flags so a later setup starts unready, and runs Exit with Start.
	/// </summary>
	private IEnumerator ReadyStart()
	{
		while (true)
		{
			if (MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady && MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsOtherReady)
				break;
			yield return new WaitForSeconds(1);
		}

		MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady = false;
		MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsOtherReady = false;
		_exitFlags = ExitFlags.Start;
		MatchCore.Instance.StartCoroutine(Exit());
	}

	//Generic Controls
	public IEnumerator Enter()
	{
		// Takes the opponent's name from the first entry of the other-players list, so at least
		// one other player must be connected here.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
			Prefs.Profiles.SetPlayer2Name(PhotonNetwork.otherPlayers[0].name);

		// Match ready functions
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online || Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
			MatchCore.Instance.StartCoroutine(ReadyStart());

		// Waits for the end of the frame before the coroutine completes.
		yield return new WaitForEndOfFrame();
	}

	public IEnumerator Exit()
	{
		
		// Ready flags are cleared on every exit, whatever the exit flag, so returning to this
		// screen starts with both sides unready.
		if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online || Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
		{
			MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsReady = false;
			MatchCore.Instance.NetworkGameObject.GetComponent<NetCore>().IsOtherReady = false;
		}

		_isReadyToggle = false;
		
		switch (_exitFlags)
		{
			#region None
			case ExitFlags.None:
				break;
			#endregion
			#region CountDown Start
			case ExitFlags.Start:
				
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
				{
					// Only the master client draws who moves first. It keeps its own pick and
					// sends the opposite flag to the peer, so the two sides hold mirrored values;
					// for example, a draw of 30 is below 50, so the master stores Player1 and
					// sends Player2.
					if (PhotonNetwork.isMasterClient)
					{
						//Decide who starts the game
						var player1Starts = new System.Random().Next(100) < 50;
						Global.Flags.CurPlayer = player1Starts ? Flags_Players.Player1 : Flags_Players.Player2;
						
						NetworkingCore.Instance.SendNetworkCurPlayer (Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.Player2 : Flags_Players.Player1);
					}
				}
				else if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
				{
					// Wifi mode follows the same rule, with the server making the draw and sending
					// the mirrored flag.
					if (Network.isServer) {

						//Decide who starts the game
						var player1Starts = new System.Random().Next(100) < 50;
						Global.Flags.CurPlayer = player1Starts ? Flags_Players.Player1 : Flags_Players.Player2;
						
						NetworkingCore.Instance.SendNetworkCurPlayer (Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.Player2 : Flags_Players.Player1);
					}
				}
				else
				{
					//Decide who starts the game
					var player1Starts = new System.Random().Next(100) < 50;
					// Next(100) returns 0 to 99, so the 50 values from 0 to 49 let Player1 start;
					// otherwise the AI starts in AI mode and Player2 starts in Human mode.
					if (Global.Flags.CurGameModeFlag == Flags_GameMode.AI) Global.Flags.CurPlayer = player1Starts ? Flags_Players.Player1 : Flags_Players.AI;
					else
						Global.Flags.CurPlayer = player1Starts ? Flags_Players.Player1 : Flags_Players.Player2;


					// When the AI is drawn to start, its turn is triggered before the switch to
					// InRound.
					if (Global.Flags.CurPlayer == Flags_Players.AI)
						AIPlayer.DoTurn();
				}
				
				MatchCore.Instance.ChangeState(States_GameMatch.InRound);
				break;
			#endregion
			#region Quit Game to Home
			case ExitFlags.Quit:
				// Marks that the home scene is reached after a match, before the scene load below.
				Prefs.MatchOptions.IsAfterMatchFlag = true;
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
				{
					// The PlayerHasLeft notice with the local name is sent before the disconnect
					// call that follows it.
					OnlineNetworking.Instance.photonView.RPC("PlayerHasLeft", PhotonTargets.Others, Prefs.Profiles.GetPlayer1Name());
					PhotonNetwork.Disconnect();
				}
				else if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
				{
					OfflineNetworking.Instance.networkView.RPC ("PlayerHasLeft", RPCMode.Others, Prefs.Profiles.GetPlayer1Name ());
					Network.Disconnect ();
				}

				Application.LoadLevel("Home");
				break;
			#endregion
			default:
				// Any value outside the three flags throws.
				throw new System.ArgumentOutOfRangeException();
		}
		
		yield return new WaitForEndOfFrame ();
	}
}
