// Stand-in for the Photon client's connection to its cloud: one TCP connection to the cloud stand-in on this
// machine, one JSON object a line each way, and the RPC arguments' wire form.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

/// <summary>
///   Connects on its own thread and reads there; every message and the loss of the connection are posted to the main
///   thread, tagged with this link so that a link given up is told apart.
/// </summary>
internal class PhotonCloudLink
{
    #region Fields

    private readonly TcpClient _tcp = new TcpClient();
    private StreamWriter _writer;
    private bool _closed;

    #endregion Fields

    #region Methods

    /// <summary>
    ///   Starts connecting to "host:port" (loopback only); posts {"op":"connected"} once connected, then every line
    ///   read, then onLost once the connection fails or ends.
    /// </summary>
    public PhotonCloudLink(string address, Action<PhotonCloudLink, JsonObject> onMessage, Action<PhotonCloudLink> onLost)
    {
        new Thread(() => Run(address, onMessage, onLost)) { IsBackground = true, Name = "Photon link" }.Start();
    }

    private void Run(string address, Action<PhotonCloudLink, JsonObject> onMessage, Action<PhotonCloudLink> onLost)
    {
        try
        {
            var colon = address.LastIndexOf(':');
            var host = address.Substring(0, colon);
            var ip = host == "localhost" ? IPAddress.Loopback : IPAddress.Parse(host);
            if (!IPAddress.IsLoopback(ip))
            {
                throw new IOException("the cloud is reached on this machine only, not at " + address);
            }
            _tcp.Connect(ip, int.Parse(address.Substring(colon + 1)));
            var stream = _tcp.GetStream();
            lock (this)
            {
                _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
                if (_closed)
                {
                    _tcp.Client.Shutdown(SocketShutdown.Send);
                }
            }
            Engine.Post(() => onMessage(this, new JsonObject { ["op"] = "connected" }));
            var reader = new StreamReader(stream, new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var message = JsonNode.Parse(line).AsObject();
                Engine.Post(() => onMessage(this, message));
            }
        }
        catch (Exception e)
        {
            Debug.Log("Photon: connection to the cloud at " + address + " ended: " + e.Message);
        }
        _tcp.Close();
        Engine.Post(() => onLost(this));
    }

    /// <summary>
    ///   Writes one message; false when not connected or closed.
    /// </summary>
    public bool Send(JsonObject message)
    {
        lock (this)
        {
            if (_writer == null || _closed)
            {
                return false;
            }
            try
            {
                _writer.WriteLine(message.ToJsonString());
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }
    }

    /// <summary>
    ///   Ends the sending side after what was written; the cloud then drops this client and the reading thread ends.
    /// </summary>
    public void Close()
    {
        lock (this)
        {
            _closed = true;
            if (_writer != null)
            {
                try
                {
                    _tcp.Client.Shutdown(SocketShutdown.Send);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                }
            }
        }
    }

    /// <summary>
    ///   An RPC argument as ["string", s], ["bool", b], ["int", i], ["float", f] or ["Vector3", [x, y, z]].
    /// </summary>
    public static JsonNode Encode(object value)
    {
        if (value is string)
        {
            return new JsonArray("string", (string)value);
        }
        if (value is bool)
        {
            return new JsonArray("bool", (bool)value);
        }
        if (value is int)
        {
            return new JsonArray("int", (int)value);
        }
        if (value is float)
        {
            return new JsonArray("float", (float)value);
        }
        if (value is Vector3)
        {
            var v = (Vector3)value;
            return new JsonArray("Vector3", new JsonArray(v.x, v.y, v.z));
        }
        throw new ArgumentException("Photon: an RPC argument is a string, bool, int, float or Vector3, not " + value);
    }

    public static object Decode(JsonNode node)
    {
        var value = node[1];
        switch ((string)node[0])
        {
            case "string":
                return (string)value;
            case "bool":
                return (bool)value;
            case "int":
                return (int)value;
            case "float":
                return (float)value;
            case "Vector3":
                return new Vector3((float)value[0], (float)value[1], (float)value[2]);
            default:
                throw new FormatException("Photon: unknown RPC argument " + node.ToJsonString());
        }
    }

    #endregion Methods
}
