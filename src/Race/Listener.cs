/*
 * Minimal event types: a shared handler list with add and remove, and Fire methods for zero, one
 * or two arguments.
 */
using System;
using System.Collections.Generic;

// Handlers are fired over a copy, so one may remove itself while it runs.
public class Listeners<THandler> where THandler : Delegate
{
    protected readonly List<THandler> handlers = new List<THandler>();

    public void AddListener(THandler handler)
    {
        // Duplicates are allowed. A handler added twice runs twice, and RemoveListener drops one
        // occurrence.
        handlers.Add(handler);
    }

    public void RemoveListener(THandler handler)
    {
        handlers.Remove(handler);
    }
}

public class Listener : Listeners<Action>
{
    public void Fire()
    {
        // A handler added during Fire is not in the copy, so it first runs on the next Fire.
        foreach (Action handler in handlers.ToArray())
        {
            handler();
        }
    }
}

public class Listener<T> : Listeners<Action<T>>
{
    public void Fire(T value)
    {
        foreach (Action<T> handler in handlers.ToArray())
        {
            handler(value);
        }
    }
}

public class Listener<T1, T2> : Listeners<Action<T1, T2>>
{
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
