// Stand-in for the engine's legacy networking (Network): a server and its clients over TCP on this machine only,
// one JSON object a line. The socket threads only post what they read; state, events and RPCs run on the main thread.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    ///   The legacy networking. A line is the server's greeting to a new client, {"player":N}, or an RPC:
    ///   {"rpc":NAME,"view":OBJECT,"mode":RPCMODE (or "to":PLAYER),"args":["s:text","b:True","i:1","f:0.5","v:1,2,3"]}.
    ///   A client sends everything to the server, which runs it and passes it on as the mode or target says.
    /// </summary>
    public static class Network
    {
        #region Fields

        private static readonly JsonSerializerOptions _json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        /// <summary>
        ///   The open connections: the clients on the server, the server on a client.
        /// </summary>
        private static readonly List<Peer> _peers = new List<Peer>();

        /// <summary>
        ///   The buffered RPCs the server replays to a client that connects later.
        /// </summary>
        private static readonly List<Message> _buffer = new List<Message>();

        private static TcpListener _listener;
        private static Peer _joining;
        private static int _attempt, _maxConnections, _lastId, _myId;
        private static NetworkPeerType _peerType;

        #endregion Fields

        #region Properties

        public static NetworkPeerType peerType => _peerType;

        public static bool isServer => _peerType == NetworkPeerType.Server;

        public static bool isClient => _peerType == NetworkPeerType.Client;

        /// <summary>
        ///   This game; its address for peers comes from GAME_PEER_ADDRESS (default 127.0.0.1).
        /// </summary>
        public static NetworkPlayer player
        {
            get
            {
                var address = Environment.GetEnvironmentVariable("GAME_PEER_ADDRESS");
                return new NetworkPlayer(_myId, string.IsNullOrEmpty(address) ? "127.0.0.1" : address);
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        ///   Listens on the loopback port for up to the given number of clients (NAT is never needed on one machine).
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (_peerType != NetworkPeerType.Disconnected)
            {
                Debug.Log("Network: cannot start a server while " + _peerType);
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            var listener = new TcpListener(IPAddress.Loopback, listenPort);
            try
            {
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
            }
            catch (SocketException e)
            {
                Debug.Log("Network: cannot listen on port " + listenPort + ": " + e.Message);
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            _listener = listener;
            _maxConnections = connections;
            _lastId = _myId = 0;
            _buffer.Clear();
            _peerType = NetworkPeerType.Server;
            Run(() => AcceptLoop(listener));
            Engine.Post(() => Engine.Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        ///   Joins the game at a loopback address (127.0.0.0/8, ::1, localhost). Any other address fails at once,
        ///   without a packet sent, and OnFailedToConnect follows on the next frame.
        /// </summary>
        public static NetworkConnectionError Connect(string IP, int remotePort)
        {
            if (_peerType != NetworkPeerType.Disconnected)
            {
                Debug.Log("Network: cannot connect while " + _peerType);
                return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            }
            IPAddress address;
            if (IP == "localhost")
            {
                address = IPAddress.Loopback;
            }
            else if (!IPAddress.TryParse(IP, out address) || !IPAddress.IsLoopback(address))
            {
                Debug.Log("Network: " + IP + " is not this machine; only games on this machine can be joined");
                Engine.Post(() => Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
                return NetworkConnectionError.ConnectionFailed;
            }
            _peerType = NetworkPeerType.Connecting;
            var attempt = ++_attempt;
            Run(() =>
            {
                var client = new TcpClient(address.AddressFamily);
                try
                {
                    client.Connect(address, remotePort);
                    Engine.Post(() => Joined(attempt, new Peer(client, new NetworkPlayer(0, address.ToString()))));
                }
                catch (SocketException)
                {
                    client.Close();
                    Engine.Post(() => Joined(attempt, null));
                }
            });
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        ///   Closes every connection and the server; this side gets OnDisconnectedFromServer on the next frame.
        /// </summary>
        public static void Disconnect()
        {
            if (_peerType == NetworkPeerType.Disconnected)
            {
                return;
            }
            var wasConnected = _peerType != NetworkPeerType.Connecting;
            _attempt++;
            foreach (var peer in _peers.Concat(new[] { _joining }).Where(p => p != null))
            {
                peer.Close();
            }
            _peers.Clear();
            _joining = null;
            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
            _buffer.Clear();
            _myId = 0;
            _peerType = NetworkPeerType.Disconnected;
            if (wasConnected)
            {
                Engine.Post(() => Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
            }
        }

        /// <summary>
        ///   True when this machine has an IPv4 address outside the private, link-local and loopback ranges.
        /// </summary>
        public static bool HavePublicAddress()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.OperationalStatus == OperationalStatus.Up)
                    .SelectMany(i => i.GetIPProperties().UnicastAddresses)
                    .Select(u => u.Address.GetAddressBytes())
                    .Any(b => b.Length == 4 && b[0] != 127 && b[0] != 10 && !(b[0] == 172 && b[1] >= 16 && b[1] < 32)
                              && !(b[0] == 192 && b[1] == 168) && !(b[0] == 169 && b[1] == 254));
            }
            catch (NetworkInformationException)
            {
                return false;
            }
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        ///   NetworkView.RPC: runs the call here for the All modes (and Server mode on the server), sends it on, and
        ///   keeps the buffered ones on the server.
        /// </summary>
        internal static void SendRpc(string view, string name, RPCMode? mode, NetworkPlayer? target, object[] args)
        {
            if (!isServer && !isClient)
            {
                Debug.Log("Network: RPC " + name + " not sent: no connection was started");
                return;
            }
            var message = new Message
            {
                Rpc = name,
                View = view,
                Mode = mode.HasValue ? mode.Value.ToString() : null,
                To = target.HasValue ? target.Value.Id : (int?)null,
                Args = (args ?? new object[0]).Select(Encode).ToArray()
            };
            if (target.HasValue && target.Value.Id == _myId)
            {
                Call(message);
                return;
            }
            foreach (var peer in _peers.Where(p => isClient || (target.HasValue ? p.Player.Id == target.Value.Id : mode != RPCMode.Server)))
            {
                peer.Send(message);
            }
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && isServer))
            {
                Call(message);
            }
            if (isServer && (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered))
            {
                _buffer.Add(message);
            }
        }

        #endregion Internal Methods

        #region Private Methods

        private static void Run(ThreadStart work)
        {
            new Thread(work) { IsBackground = true, Name = "Network" }.Start();
        }

        private static void AcceptLoop(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    Engine.Post(() => Admit(listener, client));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // Disconnect stopped the listener.
            }
        }

        /// <summary>
        ///   The server takes a new client while there is room: greets it with its number and replays the buffer.
        /// </summary>
        private static void Admit(TcpListener listener, TcpClient client)
        {
            if (listener != _listener || _peers.Count >= _maxConnections)
            {
                client.Close();
                return;
            }
            var peer = new Peer(client, new NetworkPlayer(++_lastId, ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString()));
            _peers.Add(peer);
            peer.Send(new Message { Player = peer.Player.Id });
            _buffer.ForEach(peer.Send);
            peer.Listen();
            Engine.Broadcast("OnPlayerConnected", peer.Player);
        }

        /// <summary>
        ///   The TCP connection of a join is made (peer) or refused (null); the server's greeting completes the join.
        /// </summary>
        private static void Joined(int attempt, Peer peer)
        {
            if (attempt != _attempt)
            {
                peer?.Close();
                return;
            }
            _joining = peer;
            if (peer == null)
            {
                _peerType = NetworkPeerType.Disconnected;
                Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                return;
            }
            peer.Listen();
        }

        /// <summary>
        ///   One line from a peer: the greeting makes a joining game a client; a client runs every RPC it gets; the
        ///   server runs the RPCs of its clients and passes them on as their mode or target says.
        /// </summary>
        private static void Receive(Peer peer, string line)
        {
            Message message;
            try
            {
                message = JsonSerializer.Deserialize<Message>(line, _json);
            }
            catch (JsonException)
            {
                Debug.Log("Network: unreadable line dropped: " + line);
                return;
            }
            if (message != null && message.Player.HasValue && peer == _joining)
            {
                _joining = null;
                _peers.Add(peer);
                _myId = message.Player.Value;
                _peerType = NetworkPeerType.Client;
                Engine.Broadcast("OnConnectedToServer");
                return;
            }
            RPCMode mode = RPCMode.Server;
            if (message == null || message.Rpc == null || !_peers.Contains(peer)
                || (message.Mode != null && !Enum.TryParse(message.Mode, out mode)))
            {
                return;
            }
            if (isServer && (message.Mode != null ? mode != RPCMode.Server : message.To != 0))
            {
                foreach (var other in _peers.Where(p => p != peer && (message.Mode != null || p.Player.Id == message.To)))
                {
                    other.Send(message);
                }
                if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered)
                {
                    _buffer.Add(message);
                }
            }
            if (isClient || message.Mode != null || message.To == 0)
            {
                Call(message);
            }
        }

        /// <summary>
        ///   A connection ended: a join refused by a full server, a client gone (server), or the server gone (client).
        /// </summary>
        private static void Lost(Peer peer, NetworkDisconnection reason)
        {
            if (peer == _joining)
            {
                _joining = null;
                _peerType = NetworkPeerType.Disconnected;
                Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
                return;
            }
            if (!_peers.Remove(peer))
            {
                return;
            }
            peer.Close();
            if (isServer)
            {
                Engine.Broadcast("OnPlayerDisconnected", peer.Player);
                return;
            }
            _myId = 0;
            _peerType = NetworkPeerType.Disconnected;
            Engine.Broadcast("OnDisconnectedFromServer", reason);
        }

        /// <summary>
        ///   Runs an RPC on this side's active object of that name; a missing object or method is logged and dropped.
        /// </summary>
        private static void Call(Message message)
        {
            var target = GameObject.Find(message.View);
            try
            {
                if (target == null)
                {
                    Debug.Log("Network: RPC " + message.Rpc + " dropped: no object " + message.View + " here");
                }
                else if (!Engine.Call(target, message.Rpc, (message.Args ?? new string[0]).Select(Decode).ToArray()))
                {
                    Debug.Log("Network: RPC " + message.Rpc + " dropped: " + message.View + " has no such method");
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException
                                      || e is TargetParameterCountException || e is ArgumentException)
            {
                Debug.Log("Network: RPC " + message.Rpc + " dropped: its arguments do not fit: " + e.Message);
            }
        }

        private static string Encode(object value)
        {
            var culture = CultureInfo.InvariantCulture;
            if (value is Vector3)
            {
                var v = (Vector3)value;
                return string.Format(culture, "v:{0:R},{1:R},{2:R}", v.x, v.y, v.z);
            }
            var kind = value is string ? "s:" : value is bool ? "b:" : value is int ? "i:" : value is float ? "f:" : null;
            if (kind != null)
            {
                return kind + Convert.ToString(value, culture);
            }
            throw new ArgumentException("Network: an RPC argument is a string, bool, int, float or Vector3, not " + value);
        }

        private static object Decode(string text)
        {
            var value = text.Length > 1 && text[1] == ':' ? text.Substring(2) : null;
            var culture = CultureInfo.InvariantCulture;
            switch (value == null ? ' ' : text[0])
            {
                case 's':
                    return value;
                case 'b':
                    return bool.Parse(value);
                case 'i':
                    return int.Parse(value, culture);
                case 'f':
                    return float.Parse(value, culture);
                case 'v':
                    var c = value.Split(',').Select(x => float.Parse(x, culture)).ToArray();
                    return c.Length == 3 ? new Vector3(c[0], c[1], c[2]) : throw new FormatException(text);
                default:
                    throw new FormatException("unknown argument " + text);
            }
        }

        #endregion Private Methods

        #region Nested Types

        /// <summary>
        ///   One line of the protocol.
        /// </summary>
        private sealed class Message
        {
            public int? Player { get; set; }
            public string Rpc { get; set; }
            public string View { get; set; }
            public string Mode { get; set; }
            public int? To { get; set; }
            public string[] Args { get; set; }
        }

        /// <summary>
        ///   One open connection; its thread posts each line it reads, then the end of the connection.
        /// </summary>
        private sealed class Peer
        {
            private readonly TcpClient _client;
            private readonly StreamWriter _writer;

            public Peer(TcpClient client, NetworkPlayer player)
            {
                _client = client;
                _writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                Player = player;
            }

            public NetworkPlayer Player { get; }

            public void Listen()
            {
                Run(ReadLoop);
            }

            public void Send(Message message)
            {
                try
                {
                    _writer.WriteLine(JsonSerializer.Serialize(message, _json));
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    // The reading thread reports the lost connection.
                }
            }

            public void Close()
            {
                try
                {
                    _client.Client.Shutdown(SocketShutdown.Both);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    // Already closed.
                }
                _client.Close();
            }

            private void ReadLoop()
            {
                var reason = NetworkDisconnection.Disconnected;
                try
                {
                    var reader = new StreamReader(_client.GetStream(), new UTF8Encoding(false));
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        var text = line;
                        Engine.Post(() => Receive(this, text));
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    reason = NetworkDisconnection.LostConnection;
                }
                Engine.Post(() => Lost(this, reason));
            }
        }

        #endregion Nested Types
    }
}
