// Stand-in for a room of the Photon cloud: its name, flags, players, master and buffered RPCs.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace PhotonServer
{
    /// <summary>
    ///   A room of the cloud; the cloud's lock guards it.
    /// </summary>
    public class CloudRoom
    {
        #region Fields

        public readonly string Name;
        public readonly int MaxPlayers;
        public readonly bool Open;
        public readonly bool Visible;
        public readonly List<CloudClient> Players = new List<CloudClient>();

        /// <summary>
        ///   The RPCs sent with a buffered target, in order, with their sender, replayed to each later joiner.
        /// </summary>
        public readonly List<(CloudClient From, string Line)> Buffered = new List<(CloudClient From, string Line)>();

        public CloudClient Master;

        #endregion Fields

        #region Methods

        public CloudRoom(string name, int maxPlayers, bool open, bool visible)
        {
            Name = name;
            MaxPlayers = maxPlayers;
            Open = open;
            Visible = visible;
        }

        /// <summary>
        ///   Full when it holds its maximum; 0 means no maximum. The open flag is not checked: a room is joined by
        ///   name whatever its open flag.
        /// </summary>
        public bool IsFull
        {
            get { return MaxPlayers > 0 && Players.Count >= MaxPlayers; }
        }

        /// <summary>
        ///   The room as the lobby lists it.
        /// </summary>
        public JsonObject Info()
        {
            return new JsonObject { ["room"] = Name, ["open"] = Open, ["count"] = Players.Count, ["max"] = MaxPlayers };
        }

        /// <summary>
        ///   The room message a player gets when it joins ("joined") or when another one enters or leaves.
        /// </summary>
        public string State(string change, CloudClient who)
        {
            var message = Info();
            message["op"] = "room";
            message["event"] = change;
            message["who"] = Player(who);
            message["master"] = Master == null ? 0 : Master.Id;
            message["players"] = new JsonArray(Players.Select(x => (JsonNode)Player(x)).ToArray());
            return message.ToJsonString();
        }

        private static JsonObject Player(CloudClient client)
        {
            return new JsonObject { ["id"] = client.Id, ["name"] = client.Name };
        }

        #endregion Methods
    }
}
