/*
 * Each method forwards to the object's Broadcaster, so the listeners are held in that
 * EventBroadcaster rather than in the listenable itself.
 */
using System;

/// <summary>
/// Listener calls on anything IListenable, passed on to its Broadcaster.
/// </summary>
public static class ListenableExtensions {
    public static void AddListener<TEventKey>(this IListenable<TEventKey> listenable, TEventKey key, Action<TEventKey, object> listener) {
        listenable.Broadcaster.AddListener(key, listener);
    }

    public static void RemoveListener<TEventKey>(this IListenable<TEventKey> listenable, TEventKey key, Action<TEventKey, object> listener) {
        listenable.Broadcaster.RemoveListener(key, listener);
    }

    /// <summary>
    /// A key with no listeners fires nothing.
    /// </summary>
    public static void FireListeners<TEventKey>(this IListenable<TEventKey> listenable, TEventKey key, object value) {
        listenable.Broadcaster.Fire(key, value);
    }
}
