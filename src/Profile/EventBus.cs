using System;
using System.Collections.Generic;
using UnityEngine;

public class EventBus
{
    readonly Dictionary<Type, List<(Delegate handler, GameObject owner)>> listeners = new Dictionary<Type, List<(Delegate, GameObject)>>();

    List<(Delegate handler, GameObject owner)> Of<T>()
    {
        return listeners.TryGetValue(typeof(T), out var list) ? list : listeners[typeof(T)] = new List<(Delegate, GameObject)>();
    }

    public void AddListener<T>(Action<T> handler, GameObject owner = null)
    {
        Of<T>().Add((handler, owner));
    }

    public void RemoveListener<T>(Action<T> handler)
    {
        Of<T>().RemoveAll(e => Equals(e.handler, handler));
    }

    public void Fire<T>(T evt)
    {
        var list = Of<T>();
        // Listeners whose owner GameObject was destroyed are dropped.
        list.RemoveAll(e => !ReferenceEquals(e.owner, null) && e.owner == null);
        foreach (var entry in list.ToArray())
        {
            ((Action<T>)entry.handler)(evt);
        }
    }
}
