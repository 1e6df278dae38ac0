// Stand-in for the engine's Application: scene loading by name, quitting, the platform and the network reach.

using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    /// <summary>
    ///   The running game.
    /// </summary>
    public static class Application
    {
        #region Fields

        private static NetworkReachability? _reachability;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   The name of the last scene built.
        /// </summary>
        public static string loadedLevelName { get; internal set; }

        /// <summary>
        ///   The platform named by GAME_PLATFORM (a RuntimePlatform name), Android if unset.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform value;
                var setting = Environment.GetEnvironmentVariable("GAME_PLATFORM");
                return Enum.TryParse(setting, true, out value) ? value : RuntimePlatform.Android;
            }
        }

        /// <summary>
        ///   Reachable over the local network when this machine has a network interface up besides loopback. A test
        ///   may set it; Engine.Reset goes back to the machine's.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                if (!_reachability.HasValue)
                {
                    var up = NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                    _reachability = up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                }
                return _reachability.Value;
            }
            set
            {
                _reachability = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Loads the scene registered under that name at the end of this frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.PendingLevel = name;
        }

        /// <summary>
        ///   Ends the game (the console player stops; tests see Engine.QuitRequested).
        /// </summary>
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        /// <summary>
        ///   Back to the machine's reachability (Engine.Reset).
        /// </summary>
        internal static void ResetReachability()
        {
            _reachability = null;
        }

        #endregion Methods
    }

    /// <summary>
    ///   The platforms the game asks about.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    /// <summary>
    ///   How the device reaches the internet.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }
}
