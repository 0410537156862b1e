/*
 * Caches assets loaded from Resources in two dictionaries, one per Scope, so Clear(Scene) drops
 * scene assets while permanent ones stay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class ResourceCache
{
    public enum Scope
    {
        Scene,
        Permanent
    }

    static readonly Dictionary<string, Object>[] caches = { new Dictionary<string, Object>(), new Dictionary<string, Object>() };

    // Keyed by type too: one path can be loaded as different components.
    public static T Load<T>(string path, Scope scope = Scope.Permanent) where T : Object
    {
        string key = typeof(T).Name + ":" + path;
        Object cached;
        // Both scopes are searched whatever scope is asked for, so an asset stays under the scope
        // it was first loaded with.
        if (caches[0].TryGetValue(key, out cached) || caches[1].TryGetValue(key, out cached))
        {
            return (T)cached;
        }
        T asset = Resources.Load<T>(path);
        // Failed loads are not cached and are tried again on the next call.
        if (asset)
        {
            caches[(int)scope][key] = asset;
        }
        return asset;
    }

    public static void Clear(Scope scope)
    {
        caches[(int)scope].Clear();
    }

    public static void LoadSpriteIntoImage(string path, Image image, Scope scope = Scope.Permanent)
    {
        image.sprite = Load<Sprite>(path, scope);
    }
}
