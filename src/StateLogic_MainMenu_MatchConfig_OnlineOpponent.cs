/*
 * Runs the online multiplayer setup screen through Photon. Enter turns off Photon's offline mode,
 * seeds a random room name, starts a connection if none is active and fades in the widgets. OnGUI
 * is redrawn every GUI pass and branches on Photon's detailed connection state. Outside a lobby it
 * offers Retry. In the lobby it shows the Create, Random and Friend tabs over a cached room list.
 * Inside a room it lists the players and the themes. The Next and Back callbacks set _exitFlags
 * and then start Exit, which fades out and either loads the chosen theme's level or returns to the
 * Play state.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// 
/// This is for playing in Multiplayer.
/// 
/// 0 = Create Game.
/// 1 = Random.
/// 2 = Friend.
/// 
/// </summary>
public class StateLogic_MainMenu_MatchConfig_OnlineOpponent : HomeState
{
    /// <summary>
    /// Records which button started Exit, so that Exit's switch knows whether to load a match or go
    /// back to the Play state.
    /// </summary>
    private enum ExitFlags
    {
        None,
        Next,
        Back
    }

    #region Fields (12) 

    /// <summary>
    ///  The Exit Flag to determine the paths to follow.
    /// </summary>
    private ExitFlags _exitFlags;
    /// <summary>
    ///  The GUIButton with the Text "Next".
    /// </summary>
    private GUIButton _buttonNext;
    /// <summary>
    /// The GUIButton with the text "Back"
    /// </summary>
    private GUIButton _buttonBack;
    /// <summary>
    /// The GUIButton with the text "Retry"
    /// </summary>
    private GUIButton _buttonRetry;
    /// <summary>
    /// The GUIImage with the one of the UC textures
    /// </summary>
    private GUIImage _underConstruction;
    private GUISkin defaultSkin;
    // For online game
    private string _gameName;

    /// <summary>
    /// Index into _selectionCreateJoin (0 Create, 1 Random, 2 Friend). It is kept between passes
    /// because SelectionGrid returns the new choice every frame.
    /// </summary>
    private int _selectedCreateJoin;
    private readonly string[] _selectionCreateJoin = new[] { "Create", "Random", "Friend" };
    private bool isPrivate;
    /// <summary>
    /// rooms is the full snapshot from the last RefreshRooms call and stays null until the first
    /// fetch in the lobby; openRooms is the joinable subset of it.
    /// </summary>
    private RoomInfo[] rooms;
    private RoomInfo[] openRooms;
    /// <summary>
    /// Set after the first room fetch in the lobby so the list is not re-fetched every OnGUI pass;
    /// afterwards only the Refresh buttons update it. Cleared outside the lobby and on Enter, so
    /// reaching the lobby again fetches the list afresh.
    /// </summary>
    private bool roomRefreshed = false;

    /// <summary>
    /// These counts are set together with the arrays, so the labels never recount them and
    /// openRoomsCount always matches openRooms.
    /// </summary>
    private int openRoomsCount;
    private int totalRoomsCount;
    #endregion Fields 

    #region Methods (13) 

    /// <summary>
    /// Looks up a named style in the shared global skin; every label and button here is styled this
    /// way.
    /// </summary>
    private GUIStyle getGlobalStyle(string name)
    {
        return HomeCore.Instance.Skin_Global.GetStyle(name);
    }
	/// <summary>
	/// <see cref="iGUIEntity.Initialize"/>
	/// </summary>
	public void Initialize()
	{
        // A full-screen 1080x1920 image that fades both in and out. Enter and Exit drive it
        // alongside the buttons.
        _underConstruction = new GUIImage(new Rect(0f, 0f, 1080, 1920f)
           , GUIComponent.EffectFlags.Fade
           , GUIComponent.EffectFlags.Fade,
           HomeCore.Instance.UCTexture);


        // The flag is set before Exit starts because Exit reads _exitFlags after its wait;
        // starting Exit first could act on a stale flag.
        _buttonNext = new GUIButton(
                HomeCore.Instance.GetUIElementRect("global.images_next_up"),
                string.Empty,
                getGlobalStyle("next"),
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
    /// Takes a fresh snapshot of the room list. A room counts as open only if it accepts joins and
    /// has a free slot: with maxPlayers 2, a room holding 1 player qualifies and a room holding 2
    /// does not. A closed room is left out even if it is empty.
    /// </summary>
    private void RefreshRooms()
    {
        rooms = PhotonNetwork.GetRoomList();
        totalRoomsCount = rooms.Length;
        openRooms = rooms.Where(x => x.open && x.playerCount < x.maxPlayers).ToArray();
        openRoomsCount = openRooms.Length;
    }
	/// <summary>
	/// <see cref="iGUIEntity.OnGUI"/>
	/// </summary>
	public void OnGUI()
	{
        GUILayout.Label("Online Game", getGlobalStyle("default_header"), GUILayout.Width(1080f), GUILayout.Height(300f));
        // Shows the raw connection state name, so the player can see progress while connecting.
        GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString(), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(100f));

        GUILayout.Space(20f);
        // PeerCreated means no connection has been started yet and Disconnected that it failed or
        // dropped, so Retry starts one with the same version string as Enter uses.
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
        {
            if (GUILayout.Button("Retry", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
            {
                PhotonNetwork.ConnectUsingSettings("0.1");
            }
        }
        if (PhotonNetwork.connectionStateDetailed != PeerState.JoinedLobby)
        {
            roomRefreshed = false;
        }
        if (PhotonNetwork.connectionStateDetailed == PeerState.JoinedLobby)
        {
            // The null check also forces a fetch if rooms was never filled, even when the flag is
            // set.
            if (rooms == null || !roomRefreshed)
            {
                RefreshRooms();
                roomRefreshed = true;
            }
            // Three tabs laid out in one row across the full width.
            _selectedCreateJoin = GUILayout.SelectionGrid(_selectedCreateJoin, _selectionCreateJoin, 3, getGlobalStyle("default_tabs"), GUILayout.Width(1080f));
            GUILayout.Space(50f);
            switch (_selectedCreateJoin)
            {
                case 0:
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Private Game", getGlobalStyle("default_label"), GUILayout.Height(150f), GUILayout.Width(600f));
                    isPrivate = GUILayout.Toggle(isPrivate, string.Empty, getGlobalStyle("default_check"), GUILayout.Width(150f), GUILayout.Height(150f));
                    GUILayout.EndHorizontal();
                    GUILayout.Space(20f);
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Unigue Name", getGlobalStyle("default_label"), GUILayout.Width(580f), GUILayout.Height(150f));
                    // Enter seeds _gameName with a value such as "Room_417", so the field never
                    // starts as null.
                    _gameName = GUILayout.TextField(_gameName, getGlobalStyle("default_textfield"), GUILayout.Width(500f), GUILayout.Height(150f));
                    GUILayout.EndHorizontal();
                    GUILayout.Space(50f);
                    // Create is offered only for a non-empty name that no room in the cached
                    // snapshot already uses. A taken name and an empty name both fall to the else
                    // branch. Because the check uses the snapshot, a room created after the last
                    // refresh is not caught here.
                    if (rooms != null && rooms.All(x => x.name != _gameName) && _gameName.Length > 0)
                    {
                        if (GUILayout.Button("Create Room", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                        {
                            // Rooms are capped at two players. A private room is created closed,
                            // so RefreshRooms leaves it out of openRooms and Random never picks
                            // it. It can still be found by name under Friend.
                            PhotonNetwork.CreateRoom(_gameName, new RoomOptions { maxPlayers = 2, isOpen = !isPrivate }, null);
                        }
                    }
                    else
                    {
                        GUILayout.Label("Name Already Exist", getGlobalStyle("default_label"), GUILayout.Width(1080f));
                    }
                    break;

                case 1:
                    GUILayout.Space(50f);
                    if (rooms != null)
                    {
                        GUILayout.Label(string.Format("Total Rooms {0}", totalRoomsCount), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                        GUILayout.Space(20f);
                        if (GUILayout.Button("Refresh Rooms", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                        {
                            RefreshRooms();
                        }
                        GUILayout.Space(50f);
                        if (openRoomsCount > 0)
                        {
                            GUILayout.Label(string.Format("Open Rooms {0}", openRoomsCount), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                            GUILayout.Space(20f);
                            if (GUILayout.Button("Join Random", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                            {
                                // The integer Random.Range excludes its upper bound, so with 3
                                // open rooms the index is 0, 1 or 2. openRoomsCount > 0 guarantees
                                // the array is not empty.
                                PhotonNetwork.JoinRoom(openRooms[UnityEngine.Random.Range(0, openRooms.Length)].name);
                            }
                        }
                        else
                        {
                            GUILayout.Label("There are no open Rooms. Refresh or Create Room", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                        }
                    }
                    break;
                case 2:
                    GUILayout.Space(50f);
                    if (rooms != null)
                    {
                        GUILayout.Label(string.Format("Total Rooms {0}", totalRoomsCount), getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
                        GUILayout.Space(20f);
                        if (GUILayout.Button("Refresh Rooms", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                        {
                            RefreshRooms();
                        }
                        GUILayout.Space(50f);
                        // Joining a friend needs at least one room in the snapshot. The typed name
                        // is then matched exactly against it before JoinRoom is called.
                        if (rooms.Length > 0)
                        {
                            GUILayout.Label("Enter your friend's room name here", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(200f));
                            _gameName = GUILayout.TextField(_gameName, getGlobalStyle("default_textfield"), GUILayout.Width(1080f));
                            GUILayout.Space(20f);
                            if (GUILayout.Button("Connect", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
                            {
                                if (rooms.Any(x => x.name == _gameName))
                                {
                                    PhotonNetwork.JoinRoom(_gameName);
                                }
                                else
                                {
                                    AndroidNative.showDialog("Problem Joining Room", string.Format("The Room {0} does not exist", _gameName));
                                    GUILayout.Label("Room does not exist", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f), GUILayout.Height(200f));

                                }
                            }
                        }
                        else
                        {
                            GUILayout.Label("There are no Rooms. Refresh or Create Room", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));    
                        }
                    }
                    break;
            }
        }
        else if (PhotonNetwork.connectionStateDetailed == PeerState.Joined)
        {
            // On the master client _gameName still holds the name used when creating the room, so
            // the host sees its room name.
            if (PhotonNetwork.isMasterClient)
            {
                GUILayout.Label(_gameName, getGlobalStyle("default_label"), GUILayout.Width(1080f), GUILayout.Height(200f));
            }
            GUILayout.Label("Players in Room", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
            GUILayout.Space(20f);
            foreach (PhotonPlayer player in PhotonNetwork.playerList)
            {
                GUILayout.Label(player.name, getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
            }
            if (PhotonNetwork.playerList.Length < 2)
            {
                GUILayout.Label("Waiting for other player...", getGlobalStyle("default_label_sub"), GUILayout.Width(1080f));
            }
            GUILayout.Space(20f);

            if (GUILayout.Button("Leave Room", getGlobalStyle("default_button"), GUILayout.Width(1080f), GUILayout.Height(200f)))
            {
                PhotonNetwork.LeaveRoom();
            }
            // Next appears only when the room is full, which is 2 of 2 for rooms created on this
            // screen.
            if (PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
            {
                _buttonNext.Draw();
            }

            GUILayout.Space(20f);

            GUILayout.Label("Select Theme", getGlobalStyle("theme_header"), GUILayout.Width(1080f), GUILayout.Height(100f));
            GUILayout.Space(50f);

            HomeCore.Instance.DrawSectionThemes();
        }
        // Back is drawn in every connection state, so the player can always leave the screen.
        _buttonBack.Draw();
	}


    /// <summary>
    /// <see cref="HomeState.Enter"/>
    /// </summary>
    public IEnumerator Enter()
    {
        // Turns off offline mode so that the calls below reach the Photon servers; the Wifi screen
        // turns it back on.
        PhotonNetwork.offlineMode = false;
        // The integer Random.Range gives 0 to 9998, producing names such as "Room_0" up to
        // "Room_9998".
        _gameName = string.Format("Room_{0}", UnityEngine.Random.Range(0, 9999));
        // Connects only from the fresh PeerCreated state or after a failed or dropped connection,
        // so re-entering while already connected or in the lobby does not start a second connection.
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated || PhotonNetwork.connectionStateDetailed == PeerState.Disconnected)
        {
            PhotonNetwork.ConnectUsingSettings("0.1");
        }
        roomRefreshed = false;
        // Sets the name that other clients see in their "Players in Room" list.
        PhotonNetwork.playerName = Prefs.Profiles.GetPlayer1Name();

        // The fade-ins are staggered: the image first, then Back after 0.5 s, then Next after a
        // further 0.2 s.
        HomeCore.Instance.StartCoroutine(_underConstruction.Enter());
        yield return new WaitForSeconds(.5f);
        HomeCore.Instance.StartCoroutine(_buttonBack.Enter());
        yield return new WaitForSeconds(.2f);
        HomeCore.Instance.StartCoroutine(_buttonNext.Enter());
        yield return new WaitForEndOfFrame();
    }

	/// <summary>
	/// <see cref="HomeState.Exit"/>
	/// </summary>
	public IEnumerator Exit()
	{
        // All three fade-outs start together. The half-second wait gives them time to run before
        // the state changes.
        HomeCore.Instance.StartCoroutine(_underConstruction.Exit());
        HomeCore.Instance.StartCoroutine(_buttonNext.Exit());
        HomeCore.Instance.StartCoroutine(_buttonBack.Exit());

        yield return new WaitForSeconds(.5f);

        switch (_exitFlags)
        {
            case ExitFlags.None:

                break;
            case ExitFlags.Next:
                // The Online mode flag is stored before the level loads. The level to load is the
                // one named after ThemeManager's selected theme, and the state then moves to
                // Loading.
                Prefs.MatchOptions.SetGameModeFlag(Flags_GameMode.Online);
                Application.LoadLevel(ThemeManager.Instance.Themes[ThemeManager.Instance.SelectedTheme].Name); 
                HomeCore.Instance.ChangeState(States_HomeMenu.Loading);
                break;
            case ExitFlags.Back:
                HomeCore.Instance.ChangeState(States_HomeMenu.Play);
                break;
            default:
                // Any flag value outside the three defined ones throws.
                throw new ArgumentOutOfRangeException();
        }
        yield return new WaitForEndOfFrame();
	}
	#endregion Methods 
}
