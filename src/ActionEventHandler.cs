/// <summary>
/// Raised by ActionEventManager when a switch or a variable changes.
/// </summary>
public delegate void ActionEventHandler<T>(T data);
