// Stand-in for the social SDK's iOS implementation: a behaviour the loader creates.

using UnityEngine;

namespace Facebook
{
    /// <summary>
    ///   The iOS implementation of the social SDK, a behaviour on the SDK's object.
    /// </summary>
    public class IOSFacebook : MonoBehaviour, IFacebook
    {
    }
}
