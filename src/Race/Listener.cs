using System;
using System.Collections.Generic;

// Listeners are fired over a copy, so a handler may remove itself while it runs.
public class Listener
{
    private readonly List<Action> handlers = new List<Action>();

    public void AddListener(Action handler)
    {
        handlers.Add(handler);
    }

    public void RemoveListener(Action handler)
    {
        handlers.Remove(handler);
    }

    public void Fire()
    {
        foreach (Action handler in handlers.ToArray())
        {
            handler();
        }
    }
}

public class Listener<T>
{
    private readonly List<Action<T>> handlers = new List<Action<T>>();

    public void AddListener(Action<T> handler)
    {
        handlers.Add(handler);
    }

    public void RemoveListener(Action<T> handler)
    {
        handlers.Remove(handler);
    }

    public void Fire(T value)
    {
        foreach (Action<T> handler in handlers.ToArray())
        {
            handler(value);
        }
    }
}

public class Listener<T1, T2>
{
    private readonly List<Action<T1, T2>> handlers = new List<Action<T1, T2>>();

    public void AddListener(Action<T1, T2> handler)
    {
        handlers.Add(handler);
    }

    public void RemoveListener(Action<T1, T2> handler)
    {
        handlers.Remove(handler);
    }

    public void Fire(T1 first, T2 second)
    {
        foreach (Action<T1, T2> handler in handlers.ToArray())
        {
            handler(first, second);
        }
    }
}

public class Command : Listener
{
}
