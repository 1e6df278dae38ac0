/*
 * Runs the local-network setup screen through Unity's built-in networking. OnGUI switches on
 * Network.peerType: when disconnected it shows the Create and Join tabs, and while connecting it
 * shows a label. As server or client it lists the players and the theme picker, and Next appears
 * once the second player is reported connected. Create starts a one-connection server on port
 * 5050, and Join connects to the typed address on the same port. The Next and Back callbacks set
 * _exitFlags and start Exit, which either loads the chosen theme in Wifi mode or, if still
 * connected, notifies the other side and disconnects before returning to Play.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 
/// This is for playing over the local network.
/// 
/// 0 = Create Game.
/// 1 = Join Game by the opponent's IP.
/// 
/// </summary>
public class StateLogic_MainMenu_MatchConfig_WifiOpponent : HomeState
{
    #region Types (1) 

    /// <summary>
    /// Records which button started Exit; Exit's switch acts on it.
    /// </summary>
    private enum ExitFlags
    {
        None,
        Next,
        Back
    }

    #endregion Types 

    #region Fields (16) 

    /// <summary>
    ///  The Exit Flag to determine the paths to follow.
    /// </summary>
    private ExitFlags _exitFlags;
    /// <summary>
    ///  The GUIButton with the Text "Next".
    /// </summary>
    private GUIButton _buttonNext;
    /// <summary>
    /// The GUIImage with the one of the UC textures
    /// </summary>
    private GUIImage _underConstruction;
    /// <summary>
    /// The GUIButton with the text "Back"
    /// </summary>
    private GUIButton _buttonBack;

    /// <summary>
    /// Index into _selectionCreateJoin: 0 is Create and 1 is Join.
    /// </summary>
    private int _selectedCreateJoin;
    private readonly string[] _selectionCreateJoin = new[] { "Create", "Join" };
    
    private UdpClient udp_client;
    private IPEndPoint remote_end;
    private IPAddress group_address = IPAddress.Parse("224.0.0.224");
    private string server_ip;
    private int portNumber;
    private int lastTab = 10;
    private bool isBusyStartingServer;
    private bool isBusyConnectingToServer;
    /// <summary>
    /// The default address fills the Join text field until the user edits it.
    /// </summary>
    private string ip = "192.168.1.100";
    private string serverId = string.Empty;
    private bool ready;
    #endregion Fields 


    #region Properties

    /// <summary>
    /// The local address as Unity's networking reports it; OnGUI reads Network.player.ipAddress
    /// directly.
    /// </summary>
    private string MyIp
    {
        get { return Network.player.ipAddress; }
    }

    #endregion

    #region Methods (13) 

    private GUIStyle getGlobalStyle(string name)
    {
        return HomeCore.Instance.Skin_Global.GetStyle(name);
    }
    /// <summary>
    /// <see cref="iGUIEntity.Initialize"/>
    /// </summary>
    public void Initialize()
    {
        _underConstruction = new GUIImage(new Rect(0f, 0f, 1080, 1920f)
           , GUIComponent.EffectFlags.Fade
           , GUIComponent.EffectFlags.Fade,
           HomeCore.Instance.UCTexture);


        // As on the online screen, each callback sets the flag before starting Exit, because Exit
        // reads it.
        _buttonNext = new GUIButton(
                HomeCore.Instance.GetUIElementRect("global.images_next_up"),
                string.Empty,
                HomeCore.Instance.Skin_Global.GetStyle("next"), 
                () =>
                {
                    _exitFlags = ExitFlags.Next;
                    HomeCore.Instance.StartCoroutine(Exit());
                }, 
            GUIComponent.EffectFlags.Fade,
            GUIComponent.EffectFlags.Fade);

        _buttonBack = new GUIButton(
                HomeCore.Instance.GetUIElementRect("global.images_back_up"),
                string.Empty,
                HomeCore.Instance.Skin_Global.GetStyle("back"),
                () =>
                {
                    _exitFlags = ExitFlags.Back;
                    HomeCore.Instance.StartCoroutine(Exit());
                },
            GUIComponent.EffectFlags.Fade,
            GUIComponent.EffectFlags.Fade);
    }

    /// <summary>
    /// <see cref="iGUIEntity.OnGUI"/>
    /// </summary>
    public void OnGUI()
    {
            GUILayout.Label("Wifi Game", getGlobalStyle("default_header"), GUILayout.Width(1080f), GUILayout.Height(300f));
            // Shows the local address so the opponent can type it into their Join tab.
            GUILayout.Label(string.Format("My IP: {0}", Network.player.ipAddress), getGlobalStyle("default_label"), GUILayout.Width(1080f), GUILayout.Height(200f));
            switch (Network.peerType)
            {
                case NetworkPeerType.Disconnected:

                    _selectedCreateJoin = GUILayout.SelectionGrid(_selectedCreateJoin, _selectionCreateJoin, 2, getGlobalStyle("default_tabs"), GUILayout.Width(1080f));
                    switch (_selectedCreateJoin)
                    {
                        case 0:
                            GUILayout.Space(20f);
                            if (GUILayout.Button("Create Game", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                            {
                                // Allows one incoming connection on port 5050. The third argument
                                // turns on NAT punchthrough when the machine has no public
                                // address.
                                Network.InitializeServer(1, 5050, !Network.HavePublicAddress());
                            }
                            break;

                        case 1:
                            GUILayout.Space(20f);
                            GUILayout.Label("Enter your opponent's IP here", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(200f));
                            ip = GUILayout.TextField(ip, getGlobalStyle("default_textfield"), GUILayout.Width(1080f));
                            ip = Regex.Replace(ip, "[^0-9.]", "");
                            GUILayout.Space(20f);
                            if (GUILayout.Button("Join Game", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                            {
                                // Uses the same fixed port 5050 that Create listens on.
                                Network.Connect(ip, 5050);
                            }
                            break;
                    }
                    break;
                case NetworkPeerType.Client:
                    if (GUILayout.Button("Disconnect", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                    {
                        Network.Disconnect();
                    }
                    GUILayout.Label("Players", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
                    GUILayout.Space(20f);
                    GUILayout.Label(Prefs.Profiles.GetPlayer1Name(), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                    // Next and the second name appear only once OfflineNetworkingHome reports that
                    // player 2 is connected.
                    if (OfflineNetworkingHome.Instance.Player2Connected)
                    {
                        GUILayout.Label(Prefs.Profiles.GetPlayer2Name(), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(200f));
                        _buttonNext.Draw();
                    }

                    GUILayout.Space(80f);

                    GUILayout.Label("Select Theme", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
                    GUILayout.Space(50f);

                    HomeCore.Instance.DrawSectionThemes();
                    break;
                // The server branch mirrors the client branch, apart from the height of the player
                // 2 label.
                case NetworkPeerType.Server:
                    if (GUILayout.Button("Disconnect", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                    {
                        Network.Disconnect();
                    }
                    GUILayout.Label("Players", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
                    GUILayout.Space(20f);
                    GUILayout.Label(Prefs.Profiles.GetPlayer1Name(), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                    if (OfflineNetworkingHome.Instance.Player2Connected)
                    {
                        GUILayout.Label(Prefs.Profiles.GetPlayer2Name(), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(100f));
                        _buttonNext.Draw();
                    }

                    GUILayout.Space(80f);

                    GUILayout.Label("Select Theme", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
                    GUILayout.Space(50f);

                    HomeCore.Instance.DrawSectionThemes();
                    break;

                case NetworkPeerType.Connecting:
                    GUILayout.Label("Connecting...", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(200f));
                    break;
                default:
                    // Any peer type not handled above throws, which ends this GUI pass.
                    throw new ArgumentOutOfRangeException();
            }
             // Back is drawn in every handled peer state.
             _buttonBack.Draw();
        
    }


    /// <summary>
    /// <see cref="HomeState.Enter"/>
    /// </summary>
    public IEnumerator Enter()
    {
        // Puts Photon in offline mode, since this screen uses Unity's networking instead.
        PhotonNetwork.offlineMode = true;
        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        HomeCore.Instance.StartCoroutine(_buttonNext.Enter());

        // Unlike the online screen, the two fade-ins start together with no delay between them.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// <see cref="HomeState.Exit"/>
    /// </summary>
    public IEnumerator Exit()
    {
        // There is no wait here, so the state change below follows as soon as the fade-outs have
        // started.
        HomeCore.Instance.StartCoroutine(_buttonBack.Exit());
        HomeCore.Instance.StartCoroutine(_buttonNext.Exit());

        switch (_exitFlags)
        {
            case ExitFlags.None:

                break;
            case ExitFlags.Next:

                // The Wifi mode flag is stored before the selected theme's level loads and the
                // state moves to Loading.
                Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.Wifi);
                Application.LoadLevel(ThemeManager.Instance.Themes[ThemeManager.Instance.SelectedTheme].Name); 
                HomeCore.Instance.ChangeState(States_HomeMenu.Loading);
                break;
            case ExitFlags.Back:
                // A disconnected peer maps to None, which matches no case, so nothing is sent. Any
                // connected peer type maps to Wifi.
                switch (Network.peerType == NetworkPeerType.Disconnected ? Flags_GameMode.None : Flags_GameMode.Wifi)
                {
                    case Flags_GameMode.Online:
                        OnlineNetworking.Instance.photonView.RPC("PlayerHasLeft", PhotonTargets.Others, Prefs.Profiles.GetPlayer1Name());
                        PhotonNetwork.Disconnect();
                        break;
                    case Flags_GameMode.Wifi:
                        // The PlayerHasLeft RPC, carrying player 1's name, is sent before
                        // Disconnect so it can still reach the other side.
                        OfflineNetworkingHome.Instance.networkView.RPC("PlayerHasLeft", RPCMode.Others, Prefs.Profiles.GetPlayer1Name());
                        Network.Disconnect();
                        break;
                }

                // Back always returns to the Play state, whether or not a connection was closed.
                HomeCore.Instance.ChangeState(States_HomeMenu.Play);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        yield return new WaitForEndOfFrame();
    }

    #endregion Methods 
}
