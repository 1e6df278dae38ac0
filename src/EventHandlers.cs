/// <summary>
/// Callback types: one receives a CEvent, the other takes no arguments.
/// </summary>
public delegate void DataEventHandlerFunction(CEvent e);

public delegate void EventHandlerFunction();
