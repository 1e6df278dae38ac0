// Stand-in for the engine's WaitForEndOfFrame: a coroutine wait until the frame's GUI is done.

namespace UnityEngine
{
    /// <summary>
    ///   Resumes the coroutine at the end of the frame, after every OnGUI.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
