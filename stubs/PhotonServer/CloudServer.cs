// Stand-in for the Photon cloud: a small TCP server on this machine that keeps rooms, pushes the room list
// to the lobby and relays RPCs between the players of a room. One JSON object a line each way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace PhotonServer
{
    /// <summary>
    ///   The cloud: accepts clients on loopback, puts each in the lobby, and runs their create, join, leave and rpc
    ///   requests under one lock, so every client sees the events in the same order.
    /// </summary>
    public static class CloudServer
    {
        #region Fields

        private static readonly object _lock = new object();
        private static readonly List<CloudClient> _clients = new List<CloudClient>();
        private static readonly List<CloudRoom> _rooms = new List<CloudRoom>();
        private static TcpListener _listener;
        private static int _nextId;

        #endregion Fields

        #region Methods

        /// <summary>
        ///   `dotnet run --project stubs/PhotonServer [port]`: listens on the port given, else on the port of
        ///   GAME_CLOUD_ADDRESS (default 5055), until the process ends.
        /// </summary>
        private static int Main(string[] args)
        {
            var address = Environment.GetEnvironmentVariable("GAME_CLOUD_ADDRESS") ?? "127.0.0.1:5055";
            var port = Start(int.Parse(args.Length > 0 ? args[0] : address.Substring(address.LastIndexOf(':') + 1)));
            Console.WriteLine("Cloud listening on 127.0.0.1:{0}", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        ///   Starts listening on loopback (port 0 picks a free one) and returns the port; a running cloud is stopped
        ///   first.
        /// </summary>
        public static int Start(int port)
        {
            lock (_lock)
            {
                Stop();
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
                var listener = _listener;
                new Thread(() => Accept(listener)) { IsBackground = true, Name = "Cloud accept" }.Start();
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
        }

        /// <summary>
        ///   Stops listening and drops every client and room.
        /// </summary>
        public static void Stop()
        {
            lock (_lock)
            {
                if (_listener == null)
                {
                    return;
                }
                _listener.Stop();
                _listener = null;
                foreach (var client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
                _rooms.Clear();
            }
        }

        private static void Accept(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var client = new CloudClient(listener.AcceptTcpClient());
                    lock (_lock)
                    {
                        if (_listener != listener)
                        {
                            client.Close();
                            return;
                        }
                        client.Id = ++_nextId;
                        _clients.Add(client);
                        client.Send(Lobby(client));
                    }
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "Cloud client " + client.Id }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        private static void Serve(CloudClient client)
        {
            try
            {
                string line;
                while ((line = client.Reader.ReadLine()) != null)
                {
                    var message = JsonNode.Parse(line).AsObject();
                    lock (_lock)
                    {
                        Handle(client, message);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Cloud: client {0} dropped: {1}", client.Id, e.Message);
            }
            lock (_lock)
            {
                if (_clients.Remove(client))
                {
                    Leave(client);
                }
                client.Close();
            }
        }

        private static void Handle(CloudClient client, JsonObject message)
        {
            switch ((string)message["op"])
            {
                case "create":
                    var name = (string)message["room"] ?? string.Empty;
                    if (client.Room != null || name.Length == 0 || _rooms.Any(x => x.Name == name))
                    {
                        client.Send(Failed("create", "A room named '" + name + "' cannot be created"));
                        return;
                    }
                    var room = new CloudRoom(name, (int?)message["max"] ?? 0, (bool?)message["open"] ?? true, (bool?)message["visible"] ?? true);
                    _rooms.Add(room);
                    Enter(client, room, (string)message["name"]);
                    break;
                case "join":
                    var joined = _rooms.FirstOrDefault(x => x.Name == (string)message["room"]);
                    if (client.Room != null || joined == null || joined.IsFull)
                    {
                        client.Send(Failed("join", joined == null ? "The room does not exist" : "The room is full"));
                        return;
                    }
                    Enter(client, joined, (string)message["name"]);
                    break;
                case "leave":
                    if (client.Room != null)
                    {
                        Leave(client);
                        client.Send(Lobby(client));
                    }
                    break;
                case "rpc":
                    Relay(client, message);
                    break;
            }
        }

        /// <summary>
        ///   Puts the client in the room (master if first), tells everyone there, then replays the buffered RPCs.
        /// </summary>
        private static void Enter(CloudClient client, CloudRoom room, string playerName)
        {
            client.Name = playerName ?? string.Empty;
            client.Room = room;
            room.Players.Add(client);
            room.Master = room.Master ?? client;
            foreach (var player in room.Players)
            {
                player.Send(room.State(player == client ? "joined" : "entered", client));
            }
            foreach (var buffered in room.Buffered)
            {
                client.Send(buffered.Line);
            }
            PushRooms();
        }

        /// <summary>
        ///   Takes the client out of its room: its buffered RPCs go, the next player becomes master, an empty room
        ///   closes, and the others hear that it left.
        /// </summary>
        private static void Leave(CloudClient client)
        {
            var room = client.Room;
            if (room == null)
            {
                return;
            }
            client.Room = null;
            room.Players.Remove(client);
            room.Buffered.RemoveAll(x => x.From == client);
            if (room.Master == client)
            {
                room.Master = room.Players.FirstOrDefault();
            }
            if (room.Players.Count == 0)
            {
                _rooms.Remove(room);
            }
            foreach (var player in room.Players)
            {
                player.Send(room.State("left", client));
            }
            PushRooms();
        }

        /// <summary>
        ///   Sends the RPC on to the others in the room (or to the master only); buffered ones are kept for later
        ///   joiners.
        /// </summary>
        private static void Relay(CloudClient client, JsonObject message)
        {
            var room = client.Room;
            if (room == null)
            {
                return;
            }
            var target = (string)message["target"] ?? "Others";
            var line = new JsonObject
            {
                ["op"] = "rpc",
                ["view"] = (string)message["view"],
                ["method"] = (string)message["method"],
                ["args"] = message["args"]?.DeepClone() ?? new JsonArray(),
                ["from"] = client.Id
            }.ToJsonString();
            if (target.EndsWith("Buffered"))
            {
                room.Buffered.Add((client, line));
            }
            foreach (var player in room.Players.Where(x => x != client && (target != "MasterClient" || x == room.Master)))
            {
                player.Send(line);
            }
        }

        private static void PushRooms()
        {
            var line = new JsonObject { ["op"] = "rooms", ["rooms"] = RoomList() }.ToJsonString();
            foreach (var client in _clients.Where(x => x.Room == null))
            {
                client.Send(line);
            }
        }

        private static JsonArray RoomList()
        {
            return new JsonArray(_rooms.Where(x => x.Visible).Select(x => (JsonNode)x.Info()).ToArray());
        }

        private static string Lobby(CloudClient client)
        {
            return new JsonObject { ["op"] = "lobby", ["id"] = client.Id, ["rooms"] = RoomList() }.ToJsonString();
        }

        private static string Failed(string what, string text)
        {
            return new JsonObject { ["op"] = "failed", ["what"] = what, ["message"] = text }.ToJsonString();
        }

        #endregion Methods
    }
}
