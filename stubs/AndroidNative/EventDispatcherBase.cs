// Stand-in for the Android plug-in's event dispatcher: named events with listeners.

using System.Collections.Generic;

/// <summary>
///   Keeps listeners by event name and calls them when an event of that name is dispatched.
/// </summary>
public class EventDispatcherBase
{
    #region Fields

    private readonly Dictionary<string, List<DataEventHandlerFunction>> _listeners = new Dictionary<string, List<DataEventHandlerFunction>>();

    #endregion Fields

    #region Methods

    public void addEventListener(string eventName, DataEventHandlerFunction handler)
    {
        List<DataEventHandlerFunction> handlers;
        if (!_listeners.TryGetValue(eventName, out handlers))
        {
            handlers = new List<DataEventHandlerFunction>();
            _listeners[eventName] = handlers;
        }
        handlers.Add(handler);
    }

    public void removeEventListener(string eventName, DataEventHandlerFunction handler)
    {
        List<DataEventHandlerFunction> handlers;
        if (_listeners.TryGetValue(eventName, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    /// <summary>
    ///   Calls the listeners of that event; a listener may remove itself (or others) while it is called,
    ///   because a copy of the list is walked.
    /// </summary>
    public void dispatch(string eventName, object data)
    {
        List<DataEventHandlerFunction> handlers;
        if (!_listeners.TryGetValue(eventName, out handlers))
        {
            return;
        }
        var e = new CEvent(data, this);
        foreach (var handler in handlers.ToArray())
        {
            handler(e);
        }
    }

    #endregion Methods
}
