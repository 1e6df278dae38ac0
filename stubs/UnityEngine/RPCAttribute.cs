// Stand-in for the engine's [RPC] attribute: marks a method that the other side may call.

using System;

namespace UnityEngine
{
    /// <summary>
    ///   Marks a method as a remote procedure call target.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute
    {
    }
}
