/*
 * Dispatches events to handlers keyed by the event's static type T, each optionally owned by a
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventBus
{
    struct Entry
    {
        public Delegate handler;
        public GameObject owner;
    }

    readonly Dictionary<Type, List<Entry>> listeners = new Dictionary<Type, List<Entry>>();

    List<Entry> Of<T>()
    {
        if (!listeners.TryGetValue(typeof(T), out var list))
        {
            list = new List<Entry>();
            listeners[typeof(T)] = list;
        }
        return list;
    }

    public void AddListener<T>(Action<T> handler, GameObject owner = null)
    {
        Of<T>().Add(new Entry { handler = handler, owner = owner });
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
        // A copy is iterated so handlers can add or remove listeners while it runs.
        foreach (var entry in list.ToArray())
        {
            ((Action<T>)entry.handler)(evt);
        }
    }
}
