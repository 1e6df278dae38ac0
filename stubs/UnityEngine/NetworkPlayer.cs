// Stand-in for the engine's NetworkPlayer: one game in the legacy networking (the server is 0).

namespace UnityEngine
{
    /// <summary>
    ///   A game taking part in the legacy networking, known by the number the server gave it.
    /// </summary>
    public struct NetworkPlayer
    {
        #region Constructors

        internal NetworkPlayer(int id, string ipAddress)
        {
            Id = id;
            this.ipAddress = ipAddress;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///   The number the server gave this game: 0 for the server, 1 and up for clients.
        /// </summary>
        internal int Id { get; }

        /// <summary>
        ///   The address other games reach this one at.
        /// </summary>
        public string ipAddress { get; }

        #endregion Properties
    }
}
