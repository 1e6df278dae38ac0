// Stand-in for the Android plug-in's singleton holder.

/// <summary>
///   The one instance of T, created on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    #region Fields

    private static T _instance;

    #endregion Fields

    #region Properties

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    ///   Drops the instance, so the next use creates a fresh one (a new run of the app; tests start each from here).
    /// </summary>
    public static void Reset()
    {
        _instance = null;
    }

    #endregion Methods
}
