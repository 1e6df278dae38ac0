// Stand-in for a client connection of the Photon cloud: one TCP connection, one JSON object a line.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace PhotonServer
{
    /// <summary>
    ///   A connected client: its id, its player name and room, and its line reader and writer.
    /// </summary>
    public class CloudClient
    {
        #region Fields

        private readonly TcpClient _tcp;
        private readonly StreamWriter _writer;

        public readonly StreamReader Reader;
        public int Id;
        public string Name = string.Empty;
        public CloudRoom Room;

        #endregion Fields

        #region Methods

        public CloudClient(TcpClient tcp)
        {
            _tcp = tcp;
            var stream = tcp.GetStream();
            Reader = new StreamReader(stream, new UTF8Encoding(false));
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
        }

        /// <summary>
        ///   Writes one line; a client that has gone is dropped by its own reading thread, so errors are ignored here.
        /// </summary>
        public void Send(string line)
        {
            try
            {
                lock (_writer)
                {
                    _writer.WriteLine(line);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }

        public void Close()
        {
            _tcp.Close();
        }

        #endregion Methods
    }
}
