/*
 * Runs the pause menu of a match: header, background, resume and quit buttons, and toggles for
 * inverted camera, action camera, muted effects and muted music. Toggles start from the saved
 * Prefs.Options values, and every OnGUI call writes back whichever values changed. A music change
 * also mutes MatchCore's first AudioSource at once. A button stores its choice in _exitFlags and
 * starts Exit, which fades everything out and then either resumes the round or resets the match,
 * disconnects any network peer and loads the Home scene.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Paused subState logic
/// </summary>
public class StateLogic_Paused : MatchState 
{
    /// <summary>
    /// Available states
    /// </summary>
    private enum ExitFlags
    {
        None,
        Resume,
        Quit
    }

    /// <summary>
    /// Set by the button callbacks just before they start Exit; None makes Exit only hide the menu.
    /// </summary>
    private ExitFlags _exitFlags;
    
	private GUIImage _Header;
    private GUIImage _BackContainer;
    private GUIImage _InverCamerLabel;
    private GUIImage _ActionCamerLabel;

    private GUIButton _Quit;
	private GUIButton _Resume;

	private GUIToggle _InvertCam;
    private GUIToggle _ActionCam;
    private GUIToggle _toggleMuteSFX;
	private GUIToggle _toggleMuteMusic;


	public void Initialize()
	{
        this._Header = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.pause.images_paused_header"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ImagePauseHeader);
        this._BackContainer = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.pause.images_Rounded Rectangle 1 copy"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ImagePauseContainer);

        Rect invertCamRect = MatchCore.Instance.GetUIElementRect("ingame.pause.toggles_invert_cam_active");
        // Grows the toggle rectangle by 15 units on every side. Example: x 100, y 200, 60 by 40
        // becomes x 85, y 185, 90 by 70.
        invertCamRect = new Rect(invertCamRect.x - 15, invertCamRect.yMin - 15, invertCamRect.width + 30, invertCamRect.height + 30);

        Rect actionCamRect = MatchCore.Instance.GetUIElementRect("ingame.pause.toggles_action_camera_active");
        actionCamRect = new Rect(actionCamRect.x - 15, actionCamRect.yMin - 15, actionCamRect.width + 30, actionCamRect.height + 30);

        this._InverCamerLabel = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.pause.images_invert_cam_text"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ImagePauseInvertCamText);
        this._ActionCamerLabel = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.pause.images_action_camera_text"), GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade, MatchCore.Instance.ImagePauseActionCamText);

        this._Quit = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.pause.buttons_quit_to_menu_up"), "", MatchCore.Instance.StylePauseButonQuit, () => { this._exitFlags = ExitFlags.Quit; MatchCore.Instance.StartCoroutine(Exit()); }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
		this._Resume = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.pause.buttons_resume_up"), "", MatchCore.Instance.StylePauseButtonResume, () => { this._exitFlags = ExitFlags.Resume; MatchCore.Instance.StartCoroutine(Exit()); }, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        // The initializer sets Value after construction, so each toggle opens showing the saved
        // option.
        this._InvertCam = new GUIToggle(invertCamRect, "", MatchCore.Instance.StylePauseToggleInvertCam, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade){Value = Prefs.Options.InvertCam};
        this._toggleMuteSFX = new GUIToggle(MatchCore.Instance.GetUIElementRect("ingame.pause.images_pause_soundfx_dummy"), "", MatchCore.Instance.StylePauseToggleMuteSFX, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade) { Value = Prefs.Options.MuteSfx };
        this._toggleMuteMusic = new GUIToggle(MatchCore.Instance.GetUIElementRect("ingame.pause.images_pause_music_dummy"), "", MatchCore.Instance.StylePauseToggleMuteMusic, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade) { Value = Prefs.Options.MuteMusic };
        this._ActionCam = new GUIToggle(actionCamRect, "", MatchCore.Instance.StylePauseToggleActionCam, GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade) { Value = Prefs.Options.EnableAICam };
	}
	
	public void OnGUI()
	{
	    // Draw order sets layering: later calls paint over earlier ones, so the header and
	    // container sit behind the buttons and toggles.
	    this._Header.Draw();
        this._BackContainer.Draw();
	    this._InverCamerLabel.Draw();
        this._toggleMuteSFX.Draw();
        this._toggleMuteMusic.Draw();
    
       
		this._Quit.Draw();
		this._Resume.Draw(); // resume game
        this._InvertCam.Draw();
        this._ActionCamerLabel.Draw();
        this._ActionCam.Draw();

		// Resolve Options
		if (Prefs.Options.InvertCam != this._InvertCam.Value)
			Prefs.Options.InvertCam = this._InvertCam.Value;
        
        // As with InvertCam above, each option is written only when it differs from its toggle, so
        // the Prefs setters run on a change rather than on every GUI pass.
        if (Prefs.Options.MuteSfx != this._toggleMuteSFX.Value)
            Prefs.Options.MuteSfx = this._toggleMuteSFX.Value;

        if (Prefs.Options.EnableAICam != this._ActionCam.Value)
            Prefs.Options.EnableAICam = this._ActionCam.Value;

		if (Prefs.Options.MuteMusic != this._toggleMuteMusic.Value) 
		{
			Prefs.Options.MuteMusic = this._toggleMuteMusic.Value;						
			// Needs at least one AudioSource on MatchCore's object; with none, indexing the array
			// throws.
			MatchCore.Instance.GetComponents<AudioSource>()[0].mute = Prefs.Options.MuteMusic;
		}
    }

    public IEnumerator Enter()
    {
        // All fades start together, and Enter itself ends after one end-of-frame wait.
        MatchCore.Instance.StartCoroutine(this._ActionCamerLabel.Enter());
        MatchCore.Instance.StartCoroutine(this._ActionCam.Enter());

        MatchCore.Instance.StartCoroutine(this._Header.Enter());
        MatchCore.Instance.StartCoroutine(this._BackContainer.Enter());
        MatchCore.Instance.StartCoroutine(this._InverCamerLabel.Enter());
        MatchCore.Instance.StartCoroutine(this._InvertCam.Enter());

		MatchCore.Instance.StartCoroutine(this._Quit.Enter());
		MatchCore.Instance.StartCoroutine(this._Resume.Enter());

        MatchCore.Instance.StartCoroutine(this._toggleMuteSFX.Enter());
		MatchCore.Instance.StartCoroutine(this._toggleMuteMusic.Enter());

	    yield return new WaitForEndOfFrame();
    }

    public IEnumerator Exit()
    {
        // Fade-outs are only started, so the switch below runs in the same frame.
        MatchCore.Instance.StartCoroutine(this._ActionCamerLabel.Exit());
        MatchCore.Instance.StartCoroutine(this._ActionCam.Exit());

        MatchCore.Instance.StartCoroutine(this._Header.Exit());
        MatchCore.Instance.StartCoroutine(this._BackContainer.Exit());
        MatchCore.Instance.StartCoroutine(this._InverCamerLabel.Exit());
        
		MatchCore.Instance.StartCoroutine(this._Quit.Exit());
		MatchCore.Instance.StartCoroutine(this._Resume.Exit());

		MatchCore.Instance.StartCoroutine(this._InvertCam.Exit());
		MatchCore.Instance.StartCoroutine(this._toggleMuteSFX.Exit());
		MatchCore.Instance.StartCoroutine(this._toggleMuteMusic.Exit());

		switch (_exitFlags)
		{
		    case ExitFlags.None:
		        break;
		    case ExitFlags.Resume:
		        // Resume hands control back to the InRound match state.
		        MatchCore.Instance.ChangeState(States_GameMatch.InRound);
		        break;
		    case ExitFlags.Quit:

				// Quit resets the round counter to 1 and all four scores to 0, and sets
				// IsAfterMatchFlag before leaving.
				MatchCore.CurRound = 1;

				MatchCore.Instance.Player1CurRoundScore = 0;
				MatchCore.Instance.Player2CurRoundScore = 0;
				MatchCore.Instance.Player1TotalScore = 0;
				MatchCore.Instance.Player2TotalScore = 0;

				Prefs.MatchOptions.IsAfterMatchFlag = true;

				// Peers are sent PlayerDisconnected with player 1's name before the connection is
				// closed, since nothing can be sent after Disconnect.
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
				{				
					OnlineNetworking.Instance.photonView.RPC("PlayerDisconnected", PhotonTargets.Others, Prefs.Profiles.GetPlayer1Name() );
					PhotonNetwork.Disconnect();	
				}
				
				if (Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
				{
					OfflineNetworking.Instance.networkView.RPC("PlayerDisconnected", RPCMode.Others, Prefs.Profiles.GetPlayer1Name() );
					Network.Disconnect();
				}

				// The Home scene replaces the match, so no ChangeState call follows.
				Application.LoadLevel("Home");

		        break;
		    default:
		        throw new ArgumentOutOfRangeException();
		}
		
		yield return new WaitForEndOfFrame();
	}
}
