using System;
using System.Collections.Generic;

/// <summary>
/// Keeps listeners per key and calls each with (key, value) when that key fires.
/// Keys are compared with Equals, so boxed enum values match by value.
/// </summary>
public class EventBroadcaster<TEventKey> {
    private readonly Dictionary<TEventKey, List<Action<TEventKey, object>>> _listeners = new Dictionary<TEventKey, List<Action<TEventKey, object>>>();

    public void AddListener(TEventKey key, Action<TEventKey, object> listener) {
        List<Action<TEventKey, object>> list;
        if (!_listeners.TryGetValue(key, out list)) {
            list = new List<Action<TEventKey, object>>();
            _listeners.Add(key, list);
        }
        list.Add(listener);
    }

    public void RemoveListener(TEventKey key, Action<TEventKey, object> listener) {
        List<Action<TEventKey, object>> list;
        if (_listeners.TryGetValue(key, out list)) {
            list.Remove(listener);
        }
    }

    /// <summary>
    /// Calls a copy of the key's list, so a listener may add or remove listeners while it runs.
    /// </summary>
    public void Fire(TEventKey key, object value) {
        List<Action<TEventKey, object>> list;
        if (_listeners.TryGetValue(key, out list)) {
            foreach (Action<TEventKey, object> listener in list.ToArray()) {
                listener(key, value);
            }
        }
    }
}
