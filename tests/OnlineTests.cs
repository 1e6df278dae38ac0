/*
 * Plays online matches end to end against a local cloud server. Each test points the game at a
 * port through an environment variable, starts the server or leaves it off, and steers the game's
 * menus while a Peer plays the other side over raw TCP. Peer stores every JSON message it reads on
 * a background thread, and tests poll it with Has inside Until, so they wait for messages instead
 * of relying on timing. UseCloud must set the port before Connect builds a Peer. Teardown closes
 * every peer and stops the server after the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using PhotonServer;
using UnityEngine;
using Xunit;

/// <summary>
///   Online play with the cloud stand-in started here on a free port; the other player is a raw client of the cloud.
///   Each test enters the online setup directly, behind the purchase check, as no button can.
/// </summary>
public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// Every Peer made by Connect is kept here so that teardown can close its socket, even when a
    /// test fails partway.
    /// </summary>
    private readonly List<Peer> _peers = new List<Peer>();
    /// <summary>
    /// This is the port last given to UseCloud; Connect and the server restarts in the retry test
    /// reuse it.
    /// </summary>
    private int _port;

    /// <summary>
    /// The method is declared with new, and IDisposable is restated on the class, so interface
    /// teardown reaches this method; it runs the base cleanup before closing peers and stopping the
    /// server.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        _peers.ForEach(x => x.Close());
        CloudServer.Stop();
    }

    private void UseCloud(int port)
    {
        _port = port;
        // The address is loopback on the given port and must be set before EnterOnline starts the
        // connection.
        Environment.SetEnvironmentVariable("GAME_CLOUD_ADDRESS", "127.0.0.1:" + port);
    }

    private void EnterOnline()
    {
        ToMainMenu();
        HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigOnlineOpponent);
    }

    private Peer Connect()
    {
        var peer = new Peer(_port);
        _peers.Add(peer);
        // Blocks until the server has sent this peer its first lobby message, so later checks on
        // the room list have something to match.
        Until(() => peer.Has(m => (string)m["op"] == "lobby"));
        return peer;
    }

    /// <summary>
    /// With method null, any rpc to the view matches; for example, Rpc("Network") matches both
    /// SetWaitingClient and PlayerDisconnected.
    /// </summary>
    private static Func<JsonObject, bool> Rpc(string view, string method = null)
    {
        return m => (string)m["op"] == "rpc" && (string)m["view"] == view && (method == null || (string)m["method"] == method);
    }

    /// <summary>
    ///   The other player places on cell 0 0 0 on its turn, which is player 2's here.
    /// </summary>
    private static void PeerMoves(Peer peer)
    {
        // The move is sent only once it is player 2's turn and NodeSystem is not busy.
        Until(() => Global.Flags.CurPlayer == Flags_Players.Player2 && !NodeSystem.Instance.IsBusy);
        // The round's header shows the other player's name, stored on entering the match.
        Engine.Frame();
        Assert.NotNull(ConsolePlayer.Find("Bob"));
        // The owner RPC goes before the placement RPC, and both name cell 0 0 0.
        peer.Rpc("NodeSystem", "SetPlayer2Owner", "['int',0],['int',0],['int',0]");
        peer.Rpc("NodeSystem", "PlaceNodeForPlayer2AndAI", "['Vector3',[-1,-2,-1]],['int',0],['int',0],['int',0]");
        // The move counts as done once the cell belongs to player 2 and the turn is back with
        // player 1.
        Until(() => NodeSystem.Instance.GetNodeOwner(0, 0, 0) == Flags_Players.Player2 && Global.Flags.CurPlayer == Flags_Players.Player1);
    }

    [Fact]
    public void RoomToMatchWithMovesCrossingUntilTheOtherSideQuits()
    {
        // Start(0) lets the system pick a free port, and the returned port is the one the game is
        // pointed at.
        UseCloud(CloudServer.Start(0));
        EnterOnline();
        Until(() => Find("Create Room") != null);
        Assert.NotNull(Find("JoinedLobby"));
        // The room takes the name field's default value, which is read first so it can be matched
        // in the peer's lobby listing.
        var room = Find("default_textfield").Value;
        Do("click Create Room");
        // Creating the room makes this game the master client.
        Until(() => PhotonNetwork.connectionStateDetailed == PeerState.Joined);
        Assert.True(PhotonNetwork.isMasterClient);

        var peer = Connect();
        // Made with the private toggle off, the room is offered as open to a random join.
        Assert.True(peer.Has(m => (string)m["op"] == "lobby" && m["rooms"].AsArray().Any(r => (string)r["room"] == room && (bool)r["open"])));
        // The peer joins under Bob, the name later expected in the round header and in the
        // disconnect message.
        peer.Send("{'op':'join','room':'" + room + "','name':'Bob'}");
        Until(() => Find("next") != null);
        Assert.NotNull(Find("Guest"));
        Assert.NotNull(Find("Bob"));
        Assert.True(peer.Has(m => (string)m["event"] == "joined" && m["players"].AsArray().Count == 2));

        Do("click next");
        Until(() => Global.States.CurGameMatchState == States_GameMatch.MatchConfig);
        Assert.Equal("Bob", Prefs.Profiles.GetPlayer2Name());
        Do("click ready");
        // The peer answers ready only after it sees this game's SetReadyRPC.
        Until(() => peer.Has(Rpc("NetObject", "SetReadyRPC")));
        peer.Rpc("NetObject", "SetReadyRPC", "['bool',true]");
        Until(() => Global.States.CurGameMatchState == States_GameMatch.InRound);

        // The master picked who begins and sent the other side its own view of it.
        var peerFirst = Global.Flags.CurPlayer == Flags_Players.Player2;
        var theirs = peerFirst ? Flags_Players.Player1 : Flags_Players.Player2;
        // The first argument may come as ["int",n] with the enum's numeric value, or as the quoted
        // enum name, so either form is accepted.
        Until(() => peer.Has(m => Rpc("Network")(m) && (m["args"].ToJsonString().StartsWith("[[\"int\"," + (int)theirs + "]")
                                                         || m["args"].ToJsonString().Contains("\"" + theirs + "\""))));

        // Whoever begins, each side places one node: the peer moves before this game when it holds
        // the turn, and after it otherwise.
        if (peerFirst)
        {
            PeerMoves(peer);
        }
        Do("object Slot 1 1 1");
        Assert.Equal(Flags_Players.Player1, NodeSystem.Instance.GetNodeOwner(1, 1, 1));
        // This game's move at 1 1 1 reaches the peer as a player-2 placement whose last three
        // arguments are the cell.
        Until(() => peer.Has(m => Rpc("NodeSystem", "PlaceNodeForPlayer2AndAI")(m) && m["args"].ToJsonString().EndsWith("[\"int\",1],[\"int\",1],[\"int\",1]]")));
        if (!peerFirst)
        {
            PeerMoves(peer);
        }

        // The other side still on its round results: the master waits for it.
        peer.Rpc("Network", "SetWaitingClient", "['bool',true]");
        Until(() => Find("Waiting for orther player...") != null);
        peer.Rpc("Network", "SetWaitingClient", "['bool',false]");
        Until(() => Find("Waiting for orther player...") == null);

        // The disconnect RPC comes first; Quit then half-closes the socket so the server sees the
        // peer leave.
        peer.Rpc("Network", "PlayerDisconnected", "['string','Bob']");
        peer.Quit();
        Until(() => Find("Home") != null);
        Assert.Contains("Bob", MatchCore.Instance.message);
        Do("click Home");
        Until(() => Application.loadedLevelName == "Home");
        // Going home also disconnects the game from the cloud.
        Assert.Equal(PeerState.Disconnected, PhotonNetwork.connectionStateDetailed);
    }

    [Fact]
    public void LobbyRefusesEmptyOrTakenNameAndMissingRoomButJoinsClosedRoomByNameAndTellsTheMasterItIsInTheRound()
    {
        UseCloud(CloudServer.Start(0));
        var peer = Connect();
        // The peer makes a closed room named Taken before the game enters, so the name check finds
        // Taken in use and a later join must go by name.
        peer.Send("{'op':'create','room':'Taken','max':2,'open':false,'name':'Bob'}");
        Until(() => peer.Has(m => (string)m["event"] == "joined"));
        EnterOnline();
        Until(() => Find("default_textfield") != null);

        // Twelve backspaces clear the field; an empty name shows the same warning as a taken one
        // and hides Create Room.
        Do("click default_textfield", "backspace 12");
        Assert.NotNull(Find("Name Already Exist"));
        Assert.Null(Find("Create Room"));
        Do("type Taken");
        Assert.NotNull(Find("Name Already Exist"));
        // Taken has five letters, so five backspaces clear it before Fresh is typed.
        Do("backspace 5", "type Fresh");
        Assert.NotNull(Find("Create Room"));

        // In Friend mode, a name with no room opens a dialog and leaves the game in the lobby.
        Do("click Friend", "click default_textfield", "backspace 12", "type Nowhere", "click Connect");
        Assert.Contains("does not exist", Engine.OpenDialog.Message);
        Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
        Do("dialog " + Engine.OpenDialog.Buttons[0]);

        // Joining the closed room by name succeeds; the peer stays master and the room holds two
        // players.
        Do("click default_textfield", "backspace 12", "type Taken", "click Connect");
        Until(() => PhotonNetwork.connectionStateDetailed == PeerState.Joined);
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal("Bob", PhotonNetwork.otherPlayers.Single().name);
        Assert.Equal(2, PhotonNetwork.room.playerCount);

        Do("click next");
        Until(() => Global.States.CurGameMatchState == States_GameMatch.MatchConfig);
        Do("click ready");
        peer.Rpc("NetObject", "SetReadyRPC", "['bool',true]");
        // Once both sides are ready, the joining side sends SetWaitingClient and not
        // SetWaitingServer.
        Until(() => peer.Has(Rpc("Network", "SetWaitingClient")));
        Assert.False(peer.Has(Rpc("Network", "SetWaitingServer")));
    }

    [Fact]
    public void WithNoCloudOrADroppedOneRetryOrReenteringReachesTheLobby()
    {
        // Binding port 0 and stopping the listener yields a port with nothing on it, so the first
        // connection fails and Retry appears.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        UseCloud(((IPEndPoint)free.LocalEndpoint).Port);
        free.Stop();
        EnterOnline();
        Until(() => Find("Retry") != null);
        // The state label has not got past PeerCreated.
        Assert.NotNull(Find("PeerCreated"));

        // The server starts on that same port, so Retry reaches it.
        CloudServer.Start(_port);
        Do("click Retry");
        Until(() => Find("JoinedLobby") != null);

        // The cloud drops the connection: Retry is offered, and leaving and coming back connects again.
        CloudServer.Stop();
        Until(() => Find("Retry") != null);
        Assert.NotNull(Find("Disconnected"));
        CloudServer.Start(_port);
        // Back leaves the online setup, and setting the state again re-enters it without the
        // main-menu step that EnterOnline takes.
        Do("click back");
        HomeCore.Instance.ChangeState(States_HomeMenu.MatchConfigOnlineOpponent);
        Until(() => Find("JoinedLobby") != null);
    }

    /// <summary>
    ///   A raw client of the cloud: writes messages in the cloud's line protocol and keeps every message it reads.
    /// </summary>
    private sealed class Peer
    {
        private readonly TcpClient _tcp = new TcpClient();
        private readonly StreamWriter _writer;
        private readonly List<JsonObject> _got = new List<JsonObject>();

        /// <summary>
        /// Connects at construction and starts a background reader; each line is one JSON object,
        /// stored under the lock that Has also takes.
        /// </summary>
        public Peer(int port)
        {
            _tcp.Connect(IPAddress.Loopback, port);
            _writer = new StreamWriter(_tcp.GetStream()) { AutoFlush = true };
            var reader = new StreamReader(_tcp.GetStream());
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (_got)
                        {
                            _got.Add(JsonNode.Parse(line).AsObject());
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Messages are never removed, so a match stays true for the rest of the test.
        /// </summary>
        public bool Has(Func<JsonObject, bool> match)
        {
            lock (_got)
            {
                return _got.Any(match);
            }
        }

        /// <summary>
        ///   Sends a message written with single quotes.
        /// </summary>
        public void Send(string message)
        {
            // Every single quote becomes a double quote, including any inside values.
            _writer.WriteLine(message.Replace('\'', '"'));
        }

        public void Rpc(string view, string method, string args)
        {
            // The args text is placed in the array unchanged, so callers pass comma-separated
            // [type,value] pairs.
            Send("{'op':'rpc','view':'" + view + "','method':'" + method + "','target':'Others','args':[" + args + "]}");
        }

        public void Quit()
        {
            // Shutting down only the send half ends the stream for the server, while the reader
            // keeps receiving.
            _tcp.Client.Shutdown(SocketShutdown.Send);
        }

        public void Close()
        {
            _tcp.Close();
        }
    }
}
