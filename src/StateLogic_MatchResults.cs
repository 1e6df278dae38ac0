/*
 * Shows the end-of-match popup: both players' names and total scores, a star for the winner, and
 * play-again and quit buttons. Enter clears this peer's ready flag in Wifi play, adds the match to
 * the local profile statistics, fills the labels from MatchCore's totals and starts the fade-ins.
 * A button records its choice in _exitFlags and starts Exit, which fades the popup out and resets
 * the round and scores. Play again clears the board nodes and returns to match configuration after
 * two seconds. Quit notifies and disconnects any network peer and loads the Home scene.
 */
using System;
using System.Collections;
using UnityEngine;

    /// <summary>
    /// Logica do estado de resultados da partida
    /// </summary>
    public class StateLogic_MatchResults : MatchState
    {

        /// <summary>
        /// enumerador de estado possiveis
        /// </summary>
        private enum ExitFlags
        {
            None,
            PlayAgain,
            Quit
        }


        /// <summary>
        /// estado corrente
        /// </summary>
        private ExitFlags _exitFlags;

        // GUI

		private GUIImage _popupBack;
		private GUIImage _popupContainer;
		private GUIImage _popupCaption;
		
		private GUIImage _imageStarP1;
		private GUIImage _imageStarP2;
		
		/// <summary>
		/// Prefix labels show player names and suffix labels show total scores. Each pair shares
		/// its player's star rectangle and differs only in style, and "Temp" is overwritten in
		/// Enter.
		/// </summary>
		private GUILabelProperty _labelResultP1Prefix;
		private GUILabelProperty _labelResultP2Prefix;
		private GUILabelProperty _labelResultP1Sufix;
		private GUILabelProperty _labelResultP2Sufix;
		
		private GUIButton _playAgain;
		private GUIButton _Quit;

		private bool waitForOtherPlayer;

		
		public void Initialize()
		{
			this._popupBack = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_results_background"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ResultsPopup);
			this._popupContainer = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_results_container"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ResultsPopupContainer);
			this._popupCaption = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.round_results.images_round_results_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.MatchResultsPopupCaption);

			this._imageStarP1 = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.StarP1);
			this._imageStarP2 = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.StarP2);
			
			this._labelResultP1Prefix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), "Temp", MatchCore.Instance.LabelPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
			this._labelResultP2Prefix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), "Temp", MatchCore.Instance.LabelPrefix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
			this._labelResultP1Sufix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), "Temp", MatchCore.Instance.LabelSufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
			this._labelResultP2Sufix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), "Temp", MatchCore.Instance.LabelSufix, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

            // Each callback sets the exit choice before starting Exit, since Exit branches on it.
            this._playAgain = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.match_results.buttons_play_again_up"), "", MatchCore.Instance.Style_Button_PlayAgain, () => { this._exitFlags = ExitFlags.PlayAgain; MatchCore.Instance.StartCoroutine(Exit()); }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
            this._Quit = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.match_results.buttons_main_menu_up"), "", MatchCore.Instance.Style_Button_Quit, () => { this._exitFlags = ExitFlags.Quit; MatchCore.Instance.StartCoroutine(Exit()); }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

		}


		private GUIStyle getDefaultStyle(string name)
		{
			return MatchCore.Instance.Skin_Default.GetStyle(name);
		}



    public void OnGUI()
    {
        this._popupBack.Draw();
        this._popupContainer.Draw();

        this._popupCaption.Draw();

        this._imageStarP1.Draw();
        this._imageStarP2.Draw();

        this._labelResultP1Prefix.Draw();
        this._labelResultP2Prefix.Draw();
        this._labelResultP1Sufix.Draw();
        this._labelResultP2Sufix.Draw();

        this._Quit.Draw();
        this._playAgain.Draw();
    }

    public IEnumerator Enter()
    {

		// Only Unity's built-in Network role is tested here; Photon roles are not checked. The
		// server clears its own flag locally, then sends the same call buffered to the other
		// peers.
		if (Network.isServer) 
		{
			NetworkingCore.Instance.SetServerReadyRPC (false);
			OfflineNetworking.Instance.networkView.RPC("SetServerReadyRPC", RPCMode.OthersBuffered, false);
		}
		else if (Network.isClient) 
		{
			// The client clears its own ready flag and tells the server to clear its copy, as the
			// server does.
			NetworkingCore.Instance.SetClientReadyRPC(false);
			OfflineNetworking.Instance.networkView.RPC("SetClientReadyRPC", RPCMode.OthersBuffered, false);
		}






        // A slot index of -1 skips the update; otherwise the match is counted as played for player
        // 1, and for player 2 only in Human mode. Because the nested ifs have no braces, the third
        // line runs only when both conditions hold.
        if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
        Prefs.Profiles.Slots.AddMatchesPlayed(Prefs.Profiles.GetPlayer1SlotIndex());

        if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human)
        if (Prefs.Profiles.GetPlayer2SlotIndex() != -1)
        Prefs.Profiles.Slots.AddMatchesPlayed(Prefs.Profiles.GetPlayer2SlotIndex());

        #region Match won Signal
        // A tie records no win or loss and shows no star, though matches played were already
        // counted. Example: totals of 5 and 2 give player 1 a win and a star, and give player 2 a
        // loss in Human mode; totals of 3 and 3 change neither.
        if (MatchCore.Instance.Player1TotalScore != MatchCore.Instance.Player2TotalScore)
        {
            if (MatchCore.Instance.Player1TotalScore > MatchCore.Instance.Player2TotalScore)
            {
                if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
                Prefs.Profiles.Slots.AddMatchWon(Prefs.Profiles.GetPlayer1SlotIndex());

                if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human)
                if (Prefs.Profiles.GetPlayer2SlotIndex() != -1)
                Prefs.Profiles.Slots.AddMatchLost(Prefs.Profiles.GetPlayer2SlotIndex());


                MatchCore.Instance.StartCoroutine(this._imageStarP1.Enter());
            }
            else
            {
                // Here player 2 has the higher total; in modes other than Human, only player 1's
                // loss is stored.
                if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
                Prefs.Profiles.Slots.AddMatchLost(Prefs.Profiles.GetPlayer1SlotIndex());

                if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human)
                  if (Prefs.Profiles.GetPlayer2SlotIndex() != -1)
                      Prefs.Profiles.Slots.AddMatchWon( Prefs.Profiles.GetPlayer2SlotIndex() );

                MatchCore.Instance.StartCoroutine(this._imageStarP2.Enter());
            }
        }
        #endregion


		// Labels are filled before their fades start, so the first drawn frame already shows names
		// and totals.
		this._labelResultP1Prefix.Text = Prefs.Profiles.GetPlayer1Name();
		this._labelResultP2Prefix.Text = Prefs.Profiles.GetPlayer2Name();


		this._labelResultP1Sufix.Text = MatchCore.Instance.Player1TotalScore.ToString();
		this._labelResultP2Sufix.Text = MatchCore.Instance.Player2TotalScore.ToString();
		
		MatchCore.Instance.StartCoroutine (this._labelResultP1Prefix.Enter ());
		MatchCore.Instance.StartCoroutine (this._labelResultP2Prefix.Enter ());
		
		MatchCore.Instance.StartCoroutine (this._labelResultP1Sufix.Enter ());
		MatchCore.Instance.StartCoroutine (this._labelResultP2Sufix.Enter ());

       
		MatchCore.Instance.StartCoroutine(this._popupBack.Enter());
		MatchCore.Instance.StartCoroutine(this._popupContainer.Enter());
		MatchCore.Instance.StartCoroutine(this._popupCaption.Enter());


        MatchCore.Instance.StartCoroutine(this._playAgain.Enter());
        MatchCore.Instance.StartCoroutine(this._Quit.Enter());
        
	    // Enter ends after one end-of-frame wait, while the fades started above keep running on
	    // MatchCore.
	    yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        // Both stars are faded out, even though at most one was faded in.
        MatchCore.Instance.StartCoroutine(this._popupCaption.Exit());
        MatchCore.Instance.StartCoroutine(this._popupContainer.Exit());
        MatchCore.Instance.StartCoroutine(this._popupBack.Exit());
        
        MatchCore.Instance.StartCoroutine(this._labelResultP1Prefix.Exit());
        MatchCore.Instance.StartCoroutine(this._labelResultP2Prefix.Exit());
        
        MatchCore.Instance.StartCoroutine(this._labelResultP1Sufix.Exit());
        MatchCore.Instance.StartCoroutine(this._labelResultP2Sufix.Exit());


        MatchCore.Instance.StartCoroutine(this._playAgain.Exit());

        MatchCore.Instance.StartCoroutine(this._imageStarP1.Exit());
        MatchCore.Instance.StartCoroutine(this._imageStarP2.Exit());

        switch (_exitFlags)
        {
            case ExitFlags.None:
                break;
            case ExitFlags.PlayAgain:
                // In this branch the quit button fades out with the rest.
                MatchCore.Instance.StartCoroutine(this._Quit.Exit());

                // The round counter goes back to 1 and all four scores to 0, so the next match
                // starts from zero.
                MatchCore.CurRound = 1;

                MatchCore.Instance.Player1CurRoundScore = 0;
                MatchCore.Instance.Player2CurRoundScore = 0;
                MatchCore.Instance.Player1TotalScore = 0;
                MatchCore.Instance.Player2TotalScore = 0;

                NodeSystem.Instance.ClearNodes(); 

                // The two-second wait delays the switch to MatchConfig while the fade-outs started
                // above run.
                yield return new WaitForSeconds(2);

                MatchCore.Instance.ChangeState(States_GameMatch.MatchConfig);
                break;
            case ExitFlags.Quit:

				// Quit resets the same counters as play again but clears no nodes, and it sets
				// IsAfterMatchFlag in the match options.
				Prefs.MatchOptions.IsAfterMatchFlag = true;

                MatchCore.CurRound = 1;
                MatchCore.Instance.Player1CurRoundScore = 0;
                MatchCore.Instance.Player2CurRoundScore = 0;
                MatchCore.Instance.Player1TotalScore = 0;
                MatchCore.Instance.Player2TotalScore = 0;


				// The PlayerDisconnected RPC carries player 1's name and goes to the other peers
				// unbuffered. It must be sent before disconnecting, since no connection remains
				// afterwards.
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
				{

					OnlineNetworking.Instance.photonView.RPC("PlayerDisconnected", PhotonTargets.Others, Prefs.Profiles.GetPlayer1Name());
					PhotonNetwork.Disconnect();	
				}

				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
				{
					OfflineNetworking.Instance.networkView.RPC("PlayerDisconnected", RPCMode.Others, Prefs.Profiles.GetPlayer1Name() );
					Network.Disconnect();
				}


				// Loading Home replaces the current scene, so this branch needs no ChangeState
				// call.
				Application.LoadLevel("Home");


                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
		
		// Reached after either branch; for Quit it runs after the scene load has been requested.
		yield return new WaitForEndOfFrame();
	}
}
