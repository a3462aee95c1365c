/// <summary>
/// Marks a type that exposes an EventBroadcaster keyed by TEventKey.
/// </summary>
public interface IListenable<TEventKey> {
    EventBroadcaster<TEventKey> Broadcaster { get; }
}
