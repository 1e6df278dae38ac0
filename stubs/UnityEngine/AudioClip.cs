// Stand-in for the engine's AudioClip: a sound asset, known by name.

namespace UnityEngine
{
    /// <summary>
    ///   A sound; nothing is played out loud.
    /// </summary>
    public class AudioClip : Object
    {
    }
}
