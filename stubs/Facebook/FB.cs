// Stand-in for the social SDK's entry class: only the base of the compiled platform loaders.

using Facebook;

/// <summary>
///   The social SDK's entry class.
/// </summary>
public sealed class FB
{
    #region Nested Types

    /// <summary>
    ///   Base of a platform loader: the platform's implementation comes from fb.
    /// </summary>
    public abstract class CompiledFacebookLoader
    {
        /// <summary>
        ///   The platform's implementation.
        /// </summary>
        protected abstract IFacebook fb { get; }
    }

    #endregion Nested Types
}
