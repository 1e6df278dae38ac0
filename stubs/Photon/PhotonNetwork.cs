// Stand-in for the Photon client's PhotonNetwork: connects to the cloud stand-in (stubs/PhotonServer) at
// GAME_CLOUD_ADDRESS, keeps the lobby's room list and the room joined, and broadcasts the client's events.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
///   The states of the client that the game shows and checks.
/// </summary>
public enum PeerState
{
    PeerCreated,
    Connecting,
    Connected,
    JoinedLobby,
    Joining,
    Joined,
    Leaving,
    Disconnected
}

/// <summary>
///   The client: state changes come from the cloud's messages, which the link posts to the main thread, so every
///   member and event here runs on the main thread.
/// </summary>
public static class PhotonNetwork
{
    #region Fields

    private static PhotonCloudLink _link;
    private static RoomInfo[] _rooms = new RoomInfo[0];
    private static PhotonPlayer[] _players = new PhotonPlayer[0];
    private static int _localId;

    public static PhotonLogLevel logLevel;
    public static bool offlineMode;
    public static string playerName = string.Empty;

    #endregion Fields

    #region Properties

    public static PeerState connectionStateDetailed { get; private set; }

    /// <summary>
    ///   The room joined; null outside a room.
    /// </summary>
    public static Room room { get; private set; }

    public static bool isMasterClient
    {
        get { return room != null && _players.Any(x => x.ID == _localId && x.isMasterClient); }
    }

    public static bool isNonMasterClientInRoom
    {
        get { return room != null && !isMasterClient; }
    }

    /// <summary>
    ///   The players in the room, this one included, in the order they joined.
    /// </summary>
    public static PhotonPlayer[] playerList
    {
        get { return room == null ? new PhotonPlayer[0] : _players.ToArray(); }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return playerList.Where(x => x.ID != _localId).ToArray(); }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    ///   Connects to the cloud and joins its lobby (OnJoinedLobby); when it cannot be reached the state goes back to
    ///   PeerCreated, and a connection that drops leaves Disconnected.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.Disconnected)
        {
            Debug.Log("Photon: ConnectUsingSettings while " + connectionStateDetailed);
            return false;
        }
        connectionStateDetailed = PeerState.Connecting;
        _link = new PhotonCloudLink(Environment.GetEnvironmentVariable("GAME_CLOUD_ADDRESS") ?? "127.0.0.1:5055", Receive, Lost);
        return true;
    }

    /// <summary>
    ///   The room list the cloud pushed last.
    /// </summary>
    public static RoomInfo[] GetRoomList()
    {
        return (RoomInfo[])_rooms.Clone();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        var options = roomOptions ?? new RoomOptions();
        return Request(PeerState.JoinedLobby, PeerState.Joining, new JsonObject
        {
            ["op"] = "create", ["room"] = roomName, ["max"] = options.maxPlayers, ["open"] = options.isOpen,
            ["visible"] = options.isVisible, ["name"] = playerName
        });
    }

    public static bool JoinRoom(string roomName)
    {
        return Request(PeerState.JoinedLobby, PeerState.Joining, new JsonObject { ["op"] = "join", ["room"] = roomName, ["name"] = playerName });
    }

    /// <summary>
    ///   Leaves the room; OnLeftRoom and OnJoinedLobby follow when the cloud has put this client back in the lobby.
    /// </summary>
    public static bool LeaveRoom()
    {
        return Request(PeerState.Joined, PeerState.Leaving, new JsonObject { ["op"] = "leave" });
    }

    /// <summary>
    ///   Closes the connection after what was sent; the state is Disconnected at once and OnDisconnectedFromPhoton
    ///   follows on the next frame. With no connection the state is PeerCreated.
    /// </summary>
    public static void Disconnect()
    {
        var link = _link;
        Clear();
        if (link != null)
        {
            connectionStateDetailed = PeerState.Disconnected;
            link.Close();
            Engine.Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
        }
    }

    /// <summary>
    ///   Sends an RPC of the view to the targets; All targets run it here at once, MasterClient here when this is
    ///   the master. Dropped outside a room.
    /// </summary>
    internal static void SendRpc(PhotonView view, string methodName, PhotonTargets target, object[] args)
    {
        if (room == null)
        {
            Debug.Log("Photon: RPC " + methodName + " dropped: not in a room");
            return;
        }
        var here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
        if (target != PhotonTargets.MasterClient || !isMasterClient)
        {
            _link.Send(new JsonObject
            {
                ["op"] = "rpc", ["view"] = view.gameObject.name, ["method"] = methodName, ["target"] = target.ToString(),
                ["args"] = new JsonArray((args ?? new object[0]).Select(PhotonCloudLink.Encode).ToArray())
            });
        }
        if (here && !Engine.Call(view.gameObject, methodName, args ?? new object[0]))
        {
            Debug.Log("Photon: RPC " + methodName + " found no receiver on " + view.gameObject.name);
        }
    }

    private static bool Request(PeerState from, PeerState to, JsonObject message)
    {
        if (connectionStateDetailed != from || !_link.Send(message))
        {
            Debug.Log("Photon: " + message["op"] + " refused while " + connectionStateDetailed);
            return false;
        }
        connectionStateDetailed = to;
        return true;
    }

    private static void Clear()
    {
        _link = null;
        connectionStateDetailed = PeerState.PeerCreated;
        room = null;
        _rooms = new RoomInfo[0];
        _players = new PhotonPlayer[0];
    }

    private static void Lost(PhotonCloudLink link)
    {
        if (link != _link)
        {
            return;
        }
        var connected = connectionStateDetailed != PeerState.Connecting;
        Clear();
        if (connected)
        {
            connectionStateDetailed = PeerState.Disconnected;
            Engine.Broadcast("OnDisconnectedFromPhoton");
        }
    }

    private static void Receive(PhotonCloudLink link, JsonObject message)
    {
        if (link != _link)
        {
            return;
        }
        if (logLevel == PhotonLogLevel.Full)
        {
            Debug.Log("Photon: " + message.ToJsonString());
        }
        switch ((string)message["op"])
        {
            case "connected":
                connectionStateDetailed = PeerState.Connected;
                break;
            case "lobby":
                var wasInRoom = room != null;
                _localId = (int)message["id"];
                _rooms = ReadRooms(message);
                room = null;
                _players = new PhotonPlayer[0];
                connectionStateDetailed = PeerState.JoinedLobby;
                if (wasInRoom)
                {
                    Engine.Broadcast("OnLeftRoom");
                }
                Engine.Broadcast("OnJoinedLobby");
                break;
            case "rooms":
                _rooms = ReadRooms(message);
                break;
            case "failed":
                connectionStateDetailed = PeerState.JoinedLobby;
                Debug.Log("Photon: " + message["message"]);
                Engine.Broadcast((string)message["what"] == "create" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
                break;
            case "room":
                ReadRoom(message);
                break;
            case "rpc":
                RunRpc(message);
                break;
        }
    }

    private static RoomInfo[] ReadRooms(JsonObject message)
    {
        return message["rooms"].AsArray().Select(x => Fill(new RoomInfo(), x)).ToArray();
    }

    private static T Fill<T>(T info, JsonNode node) where T : RoomInfo
    {
        info.name = (string)node["room"];
        info.open = (bool)node["open"];
        info.playerCount = (int)node["count"];
        info.maxPlayers = (int)node["max"];
        return info;
    }

    /// <summary>
    ///   The room as the cloud sent it, after this client joined ("joined") or another entered or left.
    /// </summary>
    private static void ReadRoom(JsonObject message)
    {
        var master = (int)message["master"];
        _players = message["players"].AsArray().Select(x => new PhotonPlayer((int)x["id"], (string)x["name"], (int)x["id"] == master)).ToArray();
        room = Fill(room ?? new Room(), message);
        var who = new PhotonPlayer((int)message["who"]["id"], (string)message["who"]["name"], false);
        switch ((string)message["event"])
        {
            case "joined":
                connectionStateDetailed = PeerState.Joined;
                Engine.Broadcast("OnJoinedRoom");
                break;
            case "entered":
                Engine.Broadcast("OnPhotonPlayerConnected", _players.FirstOrDefault(x => x.ID == who.ID) ?? who);
                break;
            case "left":
                Engine.Broadcast("OnPhotonPlayerDisconnected", who);
                break;
        }
    }

    /// <summary>
    ///   Runs a relayed RPC on this game's active object of the view's name.
    /// </summary>
    private static void RunRpc(JsonObject message)
    {
        var method = (string)message["method"];
        var target = GameObject.Find((string)message["view"]);
        object[] args;
        try
        {
            args = message["args"].AsArray().Select(PhotonCloudLink.Decode).ToArray();
        }
        catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is NullReferenceException)
        {
            Debug.Log("Photon: RPC " + method + " dropped: bad arguments");
            return;
        }
        if (target == null || !Engine.Call(target, method, args))
        {
            Debug.Log("Photon: RPC " + method + " dropped: no receiver on " + message["view"]);
        }
    }

    #endregion Methods
}
