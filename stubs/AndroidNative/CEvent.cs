// Stand-in for the Android plug-in's event object: what a dispatcher hands to its listeners.

/// <summary>
///   An event of a dispatcher: the data it carries and the dispatcher that sent it.
/// </summary>
public class CEvent
{
    #region Constructors

    public CEvent(object data, EventDispatcherBase dispatcher)
    {
        this.data = data;
        this.dispatcher = dispatcher;
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    ///   What the event carries (a dialog result as an int, a BillingResult, ...); null when nothing.
    /// </summary>
    public object data { get; private set; }

    /// <summary>
    ///   The dispatcher that sent the event.
    /// </summary>
    public EventDispatcherBase dispatcher { get; private set; }

    #endregion Properties
}
