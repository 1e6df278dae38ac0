// Stand-in for the engine's NetworkView: sends remote procedure calls to the object of the same name on the other side.

namespace UnityEngine
{
    /// <summary>
    ///   The component that sends RPCs for its object; the receiving side runs them on its active object of the
    ///   same name.
    /// </summary>
    public class NetworkView : Behaviour
    {
        #region Methods

        /// <summary>
        ///   Calls the method on the receivers the mode names; arguments are strings, bools, ints, floats or Vector3s.
        /// </summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.SendRpc(gameObject.name, name, mode, null, args);
        }

        /// <summary>
        ///   Calls the method on one game only.
        /// </summary>
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            Network.SendRpc(gameObject.name, name, null, target, args);
        }

        #endregion Methods
    }
}
