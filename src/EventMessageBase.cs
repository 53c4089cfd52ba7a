/// <summary>
/// Base of every message that EventMessenger carries; each message type derives from it.
/// </summary>
public abstract class EventMessageBase
{
}
