/*
 * Shows the results popup at the end of each round of a match. Enter runs once when the state
 * starts. It clears the network ready flags in Wifi or Online play, adds each round score to the
 * match total, updates the profile slot statistics, fills the labels and starts every fade-in.
 * OnGUI then draws the popup each frame and shows one of two buttons, chosen by
 * MatchCore.Instance.IsMatchFinnished. Either button stores its choice in _exitFlags and starts
 * Exit, which fades everything out and then moves to the next round or to the match results.
 * Initialize must run before OnGUI or Enter, because both use the components it builds.
 */
using System;
using System.Collections;
using PAPIs;
using UnityEngine;

public class StateLogic_RoundResults : MatchState
{
    /// <summary>
    /// Records which button started Exit; None makes Exit fade out without changing state.
    /// </summary>
    private enum ExitFlags
    {
        None,
        NextRound,
        MatchResults
    }

    /// <summary>
    /// The button callbacks set this before they start Exit, and Exit's switch reads it. Nothing
    /// here sets it back to None.
    /// </summary>
    private ExitFlags _exitFlags;

    private GUIImage _popupBack;
    private GUIImage _popupContainer;

    private GUIImage _popupCaption;

    /// <summary>
    /// Enter fades in only the round winner's star, so after a draw neither star gets Enter.
    /// </summary>
    private GUIImage _imageStarP1;
    private GUIImage _imageStarP2;

    /// <summary>
    /// Prefix labels get the player names and suffix labels the round scores. Each label uses the
    /// same element rect as its player's star image.
    /// </summary>
    private GUILabelProperty _labelResultP1Prefix;
    private GUILabelProperty _labelResultP2Prefix;
    private GUILabelProperty _labelResultP1Sufix;
    private GUILabelProperty _labelResultP2Sufix;

    private GUIButton _nextRound;
    private GUIButton _matchResults;

    private bool waitForOtherPlayer = false;

    #region Main methods

    /// <summary>
    /// Builds every popup component from rects that MatchCore looks up by element name, all with
    /// Fade for both effects. Only the caption and the two buttons use round-specific rect names.
    /// </summary>
    public void Initialize()
    {
        _popupBack = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_results_background"), GUIComponent.EffectFlags.Fade,
                                  GUIComponent.EffectFlags.Fade, MatchCore.Instance.ResultsPopup);

        _popupContainer = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_results_container"), GUIComponent.EffectFlags.Fade,
                                  GUIComponent.EffectFlags.Fade, MatchCore.Instance.ResultsPopupContainer);

        _imageStarP1 = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), GUIComponent.EffectFlags.Fade,
                                  GUIComponent.EffectFlags.Fade, MatchCore.Instance.StarP1);

        _imageStarP2 = new GUIImage(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), GUIComponent.EffectFlags.Fade,
                                  GUIComponent.EffectFlags.Fade, MatchCore.Instance.StarP2);


        // "Temp" is placeholder text that Enter replaces before the label fades in.
        _labelResultP1Prefix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), "Temp", MatchCore.Instance.LabelPrefix,
                                 GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _labelResultP2Prefix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), "Temp", MatchCore.Instance.LabelPrefix,
                                 GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _labelResultP1Sufix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1"), "Temp", MatchCore.Instance.LabelSufix,
                                 GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _labelResultP2Sufix = new GUILabelProperty(MatchCore.Instance.GetUIElementRect("global.images_Shape 1 copy"), "Temp", MatchCore.Instance.LabelSufix,
                                 GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);


        _popupCaption = new GUIImage(MatchCore.Instance.GetUIElementRect("ingame.match_results.images_match_results_header"),
                                  GUIComponent.EffectFlags.Fade,
                                  GUIComponent.EffectFlags.Fade, MatchCore.Instance.RoundResultsPopupCaption);

        // The flag must be set before Exit starts: StartCoroutine runs Exit at once up to its
        // first yield, and the switch comes before that yield. The coroutine runs on MatchCore
        // because this class is not a MonoBehaviour and cannot start coroutines itself.
        _nextRound = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.round_results.buttons_next_round_up"),
                                  String.Empty, MatchCore.Instance.Style_Button_NextRound, () =>
                                      {
                                          _exitFlags = ExitFlags.NextRound;
                                          MatchCore.Instance.StartCoroutine(Exit());
                                      },
                                  GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);

        _matchResults = new GUIButton(MatchCore.Instance.GetUIElementRect("ingame.round_results.buttons_match_results_up"),
                                  String.Empty, MatchCore.Instance.Style_Button_MatchResults, () =>
                                  {
                                      _exitFlags = ExitFlags.MatchResults;
                                      MatchCore.Instance.StartCoroutine(Exit());
                                  },
                                  GUIComponent.EffectFlags.Fade, GUIComponent.EffectFlags.Fade);
    }

    /// <summary>
    /// Draws from back to front, so later items are drawn over earlier ones: background, container,
    /// caption, labels, stars, then a single button.
    /// </summary>
    public void OnGUI()
    {
        _popupBack.Draw();
        _popupContainer.Draw();
        _popupCaption.Draw();

        _labelResultP1Prefix.Draw();
        _labelResultP2Prefix.Draw();

        _labelResultP1Sufix.Draw();
        _labelResultP2Sufix.Draw();

        _imageStarP1.Draw();
        _imageStarP2.Draw();

        // Enter starts both buttons, but only one is drawn here, so the screen offers exactly one
        // way out.
        if (MatchCore.Instance.IsMatchFinnished)
        {
            _matchResults.Draw();
        }
        else
        {
            _nextRound.Draw();
        }
    }


    GUIStyle getDefaultStyle(string name)
    {
        return MatchCore.Instance.Skin_Default.GetStyle(name);
    }
    #endregion Main methods

    #region Update methods

    /// <summary>
    /// Order matters: the ad request and the ready flags come first, totals and statistics next,
    /// and the labels are filled before their fade-ins start.
    /// </summary>
    public IEnumerator Enter()
    {
        // No ad placement is requested once ad removal has been bought.
        if (!Prefs.Store.AdRemovalBought)
        {
            UpsightCore.RequestContent(UpsightCore.GetPlacement("match_results"));
            Debug.Log("Ad display");
        }

        // In Wifi play each side clears its own ready flag locally. It also sends a buffered RPC
        // so the other peer sees the same value. The server clears the server flag and the client
        // clears the client flag.
        if(Global.Flags.CurGameModeFlag == Flags_GameMode.Wifi)
        {
            if(Network.isServer)
            {
                NetworkingCore.Instance.SetServerReadyRPC(false);

                OfflineNetworking.Instance.networkView.RPC("SetServerReadyRPC", RPCMode.OthersBuffered, false);
            }

            else if(Network.isClient)
            {
                NetworkingCore.Instance.SetClientReadyRPC(false);

                OfflineNetworking.Instance.networkView.RPC("SetClientReadyRPC", RPCMode.OthersBuffered, false);
            }
        }

        // Online play follows the Wifi pattern. The Photon master client takes the server role and
        // the other room member takes the client role.
        if(Global.Flags.CurGameModeFlag == Flags_GameMode.Online)
        {
            if(PhotonNetwork.isMasterClient)
            {
                NetworkingCore.Instance.SetServerReadyRPC(false);

                OnlineNetworking.Instance.networkView.RPC("SetServerReadyRPC", PhotonTargets.OthersBuffered,
                                                          false);
            }

            else if(PhotonNetwork.isNonMasterClientInRoom)
            {
                NetworkingCore.Instance.SetClientReadyRPC(false);

                OnlineNetworking.Instance.networkView.RPC("SetClientReadyRPC", PhotonTargets.OthersBuffered,
                                                          false);
            }
        }

        // Round scores are added to the totals here and reset to zero only in Exit's NextRound
        // branch. Example: totals 5 and 3 with round scores 2 and 4 become 7 and 7. Running Enter
        // twice in one round would count the round twice.
        MatchCore.Instance.Player1TotalScore += MatchCore.Instance.Player1CurRoundScore;
        MatchCore.Instance.Player2TotalScore += MatchCore.Instance.Player2CurRoundScore;

        // A slot index of -1 means no profile is assigned, so no statistics are written for that
        // player.
        if(Prefs.Profiles.GetPlayer1SlotIndex() != -1)
        {
            Prefs.Profiles.Slots.AddRoundPlayed(Prefs.Profiles.GetPlayer1SlotIndex());
        }

        // Player 2 statistics are written only in Human mode. AI, Wifi and Online games never
        // touch player 2's slot.
        if(Global.Flags.CurGameModeFlag == Flags_GameMode.Human && Prefs.Profiles.GetPlayer2SlotIndex() != -1)
        {
            Prefs.Profiles.Slots.AddRoundPlayed(Prefs.Profiles.GetPlayer2SlotIndex());
        }

        // With equal round scores, for example 3 and 3, the round counts only as played: nobody
        // wins or loses and no star fades in.
        if(MatchCore.Instance.Player1CurRoundScore != MatchCore.Instance.Player2CurRoundScore)
        {
            // The higher score wins. With 4 against 2, player 1's slot gets a win, player 2's slot
            // (Human mode only) gets a loss, and star 1 fades in.
            if(MatchCore.Instance.Player1CurRoundScore > MatchCore.Instance.Player2CurRoundScore)
            {
                if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
                {
                    Prefs.Profiles.Slots.AddRoundWon(Prefs.Profiles.GetPlayer1SlotIndex());
                }

                if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human && Prefs.Profiles.GetPlayer2SlotIndex() != -1)
                {
                    Prefs.Profiles.Slots.AddRoundLost(Prefs.Profiles.GetPlayer2SlotIndex());
                }

                MatchCore.Instance.StartCoroutine(_imageStarP1.Enter());
            }
            else
            {
                if (Prefs.Profiles.GetPlayer1SlotIndex() != -1)
                {
                    Prefs.Profiles.Slots.AddRoundLost(Prefs.Profiles.GetPlayer1SlotIndex());
                }

                if (Global.Flags.CurGameModeFlag == Flags_GameMode.Human && Prefs.Profiles.GetPlayer2SlotIndex() != -1)
                {
                    Prefs.Profiles.Slots.AddRoundWon(Prefs.Profiles.GetPlayer2SlotIndex());
                }

                MatchCore.Instance.StartCoroutine(_imageStarP2.Enter());
            }
        }

        _labelResultP1Prefix.Text = Prefs.Profiles.GetPlayer1Name();
        _labelResultP2Prefix.Text = Prefs.Profiles.GetPlayer2Name();

        // The suffix labels show this round's scores, not the match totals built above.
        _labelResultP1Sufix.Text = MatchCore.Instance.Player1CurRoundScore.ToString();
        _labelResultP2Sufix.Text = MatchCore.Instance.Player2CurRoundScore.ToString();


        // All fade-ins start in the same frame and run side by side on MatchCore.
        MatchCore.Instance.StartCoroutine(_labelResultP1Prefix.Enter());
        MatchCore.Instance.StartCoroutine(_labelResultP2Prefix.Enter());
        MatchCore.Instance.StartCoroutine(_labelResultP1Sufix.Enter());
        MatchCore.Instance.StartCoroutine(_labelResultP2Sufix.Enter());

        MatchCore.Instance.StartCoroutine(_popupBack.Enter());
        MatchCore.Instance.StartCoroutine(_popupContainer.Enter());
        MatchCore.Instance.StartCoroutine(_popupCaption.Enter());

        // Both buttons fade in, and OnGUI decides which one is shown.
        MatchCore.Instance.StartCoroutine(_nextRound.Enter());
        MatchCore.Instance.StartCoroutine(_matchResults.Enter());

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Starts every fade-out together and then acts on _exitFlags. The new state starts after these
    /// coroutines have begun, and after two seconds in the NextRound case.
    /// </summary>
    public IEnumerator Exit()
    {
        MatchCore.Instance.StartCoroutine(_popupCaption.Exit());
        MatchCore.Instance.StartCoroutine(_popupContainer.Exit());
        MatchCore.Instance.StartCoroutine(_popupBack.Exit());

        MatchCore.Instance.StartCoroutine(_nextRound.Exit());
        MatchCore.Instance.StartCoroutine(_matchResults.Exit());

        MatchCore.Instance.StartCoroutine(_imageStarP1.Exit());
        MatchCore.Instance.StartCoroutine(_imageStarP2.Exit());

        MatchCore.Instance.StartCoroutine(_labelResultP1Prefix.Exit());
        MatchCore.Instance.StartCoroutine(_labelResultP2Prefix.Exit());
        MatchCore.Instance.StartCoroutine(_labelResultP1Sufix.Exit());
        MatchCore.Instance.StartCoroutine(_labelResultP2Sufix.Exit());

        switch (_exitFlags)
        {
            case ExitFlags.None:
                break;

            case ExitFlags.NextRound:

                // Round scores go back to zero so the next Enter adds only the new round's points.
                // The board nodes are cleared for the new round.
                MatchCore.CurRound++;

                MatchCore.Instance.Player1CurRoundScore = 0;
                MatchCore.Instance.Player2CurRoundScore = 0;
                NodeSystem.Instance.ClearNodes();
               
                // The fade-outs started above keep running during this two-second wait.
                yield return new WaitForSeconds(2f);

                // When the AI is playing and it is the AI's turn, it moves before the InRound
                // state is entered.
                if(Global.Flags.CurGameModeFlag == Flags_GameMode.AI && Global.Flags.CurPlayer == Flags_Players.AI)
                {
                    AIPlayer.DoTurn();
                }

                MatchCore.Instance.ChangeState(States_GameMatch.InRound);

                break;

            case ExitFlags.MatchResults:

                MatchCore.Instance.ChangeState(States_GameMatch.MatchResults);

                break;

            // Any value outside the enum, such as a cast integer, throws here.
            default:
                throw new ArgumentOutOfRangeException();
        }

        yield return new WaitForEndOfFrame();
    }
    #endregion Update methods   
}
