// Stand-in for the engine's YieldInstruction: the base of what a coroutine can wait for.

namespace UnityEngine
{
    /// <summary>
    ///   Something a coroutine yields to wait for.
    /// </summary>
    public class YieldInstruction
    {
    }
}
