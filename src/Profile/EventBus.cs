using System;
using System.Collections.Generic;
using UnityEngine;

public class EventBus
{
    readonly Dictionary<Type, List<(Delegate handler, GameObject owner, bool owned)>> listeners = new Dictionary<Type, List<(Delegate, GameObject, bool)>>();

    List<(Delegate handler, GameObject owner, bool owned)> Of<T>()
    {
        return listeners.TryGetValue(typeof(T), out var list) ? list : listeners[typeof(T)] = new List<(Delegate, GameObject, bool)>();
    }

    public void AddListener<T>(Action<T> handler, GameObject owner = null)
    {
        Of<T>().Add((handler, owner, !ReferenceEquals(owner, null)));
    }

    public void RemoveListener<T>(Action<T> handler)
    {
        Of<T>().RemoveAll(e => Equals(e.handler, handler));
    }

    public void Fire<T>(T evt)
    {
        var list = Of<T>();
        // Listeners whose owner GameObject was destroyed are dropped.
        list.RemoveAll(e => e.owned && e.owner == null);
        foreach (var entry in list.ToArray())
        {
            ((Action<T>)entry.handler)(evt);
        }
    }
}
