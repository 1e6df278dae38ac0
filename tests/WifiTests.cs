using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
///   Wifi play: this game hosts on the Wifi port 5050 and the other game is a raw TCP peer speaking the legacy
///   networking's line protocol, or joins a raw host there for the match results; then the receivers' rules and the
///   join and back paths of the setup screen.
/// </summary>
public class WifiTests : GameTest
{
    /// <summary>
    ///   The other game: sends RPC lines and keeps every line it gets.
    /// </summary>
    private sealed class Peer : IDisposable
    {
        private readonly TcpClient _client = new TcpClient("127.0.0.1", 5050);
        private readonly List<string> _lines = new List<string>();
        private readonly StreamWriter _writer;

        public Peer()
        {
            _writer = new StreamWriter(_client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(_client.GetStream());
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (_lines)
                        {
                            _lines.Add(line);
                        }
                    }
                }
                catch (Exception)
                {
                    // Closed by the test.
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        ///   The first line that calls this RPC, or null.
        /// </summary>
        public string Got(string rpc)
        {
            lock (_lines)
            {
                return _lines.FirstOrDefault(line => line.Contains("\"rpc\":\"" + rpc + "\""));
            }
        }

        public void Send(string rpc, string view, params string[] args)
        {
            _writer.WriteLine(JsonSerializer.Serialize(new { rpc, view, mode = "Others", args }));
        }

        public void Dispose()
        {
            _client.Close();
        }
    }

    private void ToWifiSetup()
    {
        Prefs.Profiles.NewProfile(0, "Ann");
        Prefs.Profiles.SetPlayer1SlotIndex(0);
        Prefs.Profiles.SetPlayer1Name("Ann");
        Start();
        Do("wait 1", "click 540 960", "click play", "click wifi");
    }

    [Fact]
    public void WifiMatchAgainstPeerFromSetupToItsLeaving()
    {
        ToWifiSetup();
        Do("click Create Game");
        Assert.True(Network.isServer);
        using (var peer = new Peer())
        {
            // Both names: the host sends its name to the new player, which answers with its own.
            Until(() => peer.Got("SetServerName") != null);
            Assert.Contains("\"s:Ann\"", peer.Got("SetServerName"));
            peer.Send("SetClientName", "NetworkHome", "s:Bob");
            Until(() => Find("Bob") != null);
            Assert.NotNull(Find("Ann"));

            // Ready on both starts the match; the host tells the peer who begins, as the peer sees it.
            Do("click next");
            Until(() => Find("ready") != null);
            Do("click ready");
            Until(() => peer.Got("SetReadyRPC") != null);
            peer.Send("SetReadyRPC", "NetObject", "b:True");
            Until(() => peer.Got("SetNetworkCurPlayer") != null);
            Assert.Equal(States_GameMatch.InRound, Global.States.CurGameMatchState);
            var peersView = Global.Flags.CurPlayer == Flags_Players.Player1 ? Flags_Players.Player2 : Flags_Players.Player1;
            Assert.Contains("\"i:" + (int)peersView + "\"", peer.Got("SetNetworkCurPlayer"));

            // The peer's move shows here as player 2's; a move here goes to the peer as its player 2's.
            if (Global.Flags.CurPlayer == Flags_Players.Player2)
            {
                peer.Send("SetPlayer2Owner", "NodeSystem", "i:0", "i:0", "i:0");
                peer.Send("PlaceNodeForPlayer2AndAI", "NodeSystem", "v:-1,-2,-1", "i:0", "i:0", "i:0");
                Until(() => Global.Flags.CurPlayer == Flags_Players.Player1 && !NodeSystem.Instance.IsBusy);
                Assert.Equal(Flags_Players.Player2, NodeSystem.Instance.GetNodeOwner(0, 0, 0));
            }
            Do("object Slot 2 2 2");
            Until(() => peer.Got("PlaceNodeForPlayer2AndAI") != null);
            Assert.Contains("\"args\":[\"i:2\",\"i:2\",\"i:2\"]", peer.Got("SetPlayer2Owner"));
            Assert.Equal(Flags_Players.Player1, NodeSystem.Instance.GetNodeOwner(2, 2, 2));

            // The peer quits: its message, then the dropped connection, show the error overlay.
            peer.Send("PlayerDisconnected", "Network", "s:Bob");
            Until(() => MatchCore.Instance.error);
            Assert.Equal("Player Bob Disconnected", MatchCore.Instance.message);
        }
        Until(() => Find("Opponent Disconnected") != null);
        Do("click Home");
        Until(() => Application.loadedLevelName == "Home");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    [Fact]
    public void JoiningAnotherMachineFailsAtOnceAndBackDisconnects()
    {
        ToWifiSetup();
        Do("click Join", "click Join Game");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.NotNull(Find("Join Game"));

        Do("click Create", "click Create Game");
        Assert.True(Network.isServer);
        Do("click back");
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
        Assert.Equal(States_HomeMenu.Play, Global.States.CurHomeMenuState);
    }

    [Fact]
    public void ClientOnTheMatchResultsClearsItsReadyFlagAndTellsTheHost()
    {
        var host = new TcpListener(IPAddress.Loopback, 5050);
        host.Start();
        try
        {
            Start("Default");
            Network.Connect("127.0.0.1", 5050);
            using (var game = host.AcceptTcpClient())
            {
                new StreamWriter(game.GetStream()) { AutoFlush = true, NewLine = "\n" }.WriteLine("{\"player\":1}");
                Until(() => Network.isClient);
                NetworkingCore.Instance.SetClientReadyRPC(true);
                MatchCore.Instance.ChangeState(States_GameMatch.MatchResults);
                Assert.False(NetworkingCore.Instance.IsClientReady);
                game.ReceiveTimeout = 5000;
                var reader = new StreamReader(game.GetStream());
                string line;
                while (!(line = reader.ReadLine()).Contains("SetClientReadyRPC"))
                {
                }
                Assert.Contains("\"b:False\"", line);
            }
        }
        finally
        {
            host.Stop();
        }
    }

    [Fact]
    public void ReceiversSetTurnAndWaitingFlagsAndNameWhoLeft()
    {
        Start("Default");
        var net = NetworkingCore.Instance;
        net.SetNetworkCurPlayer((int)Flags_Players.Player2);
        Assert.Equal(Flags_Players.Player2, Global.Flags.CurPlayer);

        net.SetWaitingServer(true);
        net.SetWaitingClient(true);
        Assert.True(Global.WaitingForServer && Global.WaitingForClient);
        net.SetWaitingServer(false);
        Assert.False(Global.WaitingForServer);

        net.PlayerHasLeft("Bob");
        Engine.Frame();
        Assert.NotNull(Find("Player Bob has left"));
        Assert.NotNull(Find("Home"));
    }
}
