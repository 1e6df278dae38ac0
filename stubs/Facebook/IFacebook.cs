// Stand-in for the social SDK's platform interface.

namespace Facebook
{
    /// <summary>
    ///   A platform implementation of the social SDK (no calls are made on it here).
    /// </summary>
    public interface IFacebook
    {
    }
}
