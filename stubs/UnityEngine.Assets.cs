// Stands in for Unity's assets (UnityEngine): Resources with JSON prefab files and .bytes assets, Instantiate, art, renderers, 2D colliders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine;

public class Texture : Object
{
}

public class Texture2D : Texture
{
}

public class Sprite : Object
{
    public Bounds bounds { get; internal set; }
    public Texture2D texture { get; internal set; }
}

public class TextAsset : Object
{
    public byte[] bytes { get; internal set; }
}

public class Material : Object
{
    /// <summary>
    /// Does nothing in this stub; in Unity it assigns the texture to the material's shader property
    /// of that name.
    /// </summary>
    public void SetTexture(string name, Texture value) { }
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = Color.white;
    Material mat;
    public Material material => mat ??= new Material { objName = objName };
}

public class CanvasGroup : Component
{
}

public class Collider2D : Behaviour
{
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);

    /// <summary>
    /// Treats both boxes as axis-aligned rectangles centred on their transform positions, ignoring
    /// rotation and offset, unlike Unity, where a BoxCollider2D turns with its transform and can be
    /// offset from it; the strict less-than means boxes whose edges only touch do not overlap.
    /// </summary>
    internal bool Overlaps(BoxCollider2D o)
    {
        Vector3 a = transform.position, b = o.transform.position, sa = transform.Scale, sb = o.transform.Scale;
        return Math.Abs(a.x - b.x) * 2 < Math.Abs(size.x * sa.x) + Math.Abs(o.size.x * sb.x)
            && Math.Abs(a.y - b.y) * 2 < Math.Abs(size.y * sa.y) + Math.Abs(o.size.y * sb.y);
    }
}

public static class Resources
{
    static readonly Dictionary<string, Object> held = new Dictionary<string, Object>();
    static readonly Dictionary<string, WeakReference<Object>> known = new Dictionary<string, WeakReference<Object>>();

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

    // Drops the cache's hold on loaded assets; ones still referenced stay the same objects.
    public static void UnloadUnusedAssets() => held.Clear();

    internal static void Clear() { held.Clear(); known.Clear(); }

    static void Keep(string key, Object asset)
    {
        held[key] = asset;
        known[key] = new WeakReference<Object>(asset);
    }

    // Art has no files: a blank placeholder named by the path's last segment, 1x1 units.
    internal static Object Load(string path, Type type)
    {
        bool art = typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type);
        string key = (art ? "art:" : "") + path, n = Path.GetFileName(path);
        if (!(known.TryGetValue(key, out var w) && w.TryGetTarget(out var asset)))
        {
            var tex = new Texture2D { objName = n };
            asset = !art ? Read(path, key) : type == typeof(Sprite) ? new Sprite { objName = n, texture = tex, bounds = new Bounds { size = new Vector3(1, 1) } } : tex;
            if (asset == null) return null;
        }
        Keep(key, asset);
        return Assets.As(asset, type);
    }

    static Object Read(string path, string key)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
        if (File.Exists(file + ".bytes")) return new TextAsset { objName = Path.GetFileName(path), bytes = File.ReadAllBytes(file + ".bytes") };
        if (!File.Exists(file + ".json")) return null;
        var fills = new List<(object, JObject)>();
        Engine.building++;
        try
        {
            var root = Assets.Build(JObject.Parse(File.ReadAllText(file + ".json")), null, fills);
            Keep(key, root);
            foreach (var (c, o) in fills) Assets.Fill(c, o, root);
            return root;
        }
        finally
        {
            Engine.building--;
        }
    }
}

// Prefab files and Instantiate's deep copy.
static class Assets
{
    static readonly object Skip = new object();
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static Object As(Object o, Type t)
    {
        var g = o as GameObject ?? (o as Component)?.go;
        return o == null || t.IsInstanceOfType(o) ? o : g != null && typeof(Component).IsAssignableFrom(t) ? g.Comp(t) : null;
    }

    // A component type by full or simple name from any loaded assembly.
    static Type FindType(string name)
    {
        if (!types.TryGetValue(name, out var t))
            types[name] = t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type>().ToArray(); } })
                .Where(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name))
                .OrderBy(x => x.FullName == name ? 0 : x.IsNested ? 2 : 1).FirstOrDefault()
                ?? throw new InvalidDataException("prefab: unknown component type " + name);
        return t;
    }

    internal static GameObject Build(JObject j, Transform parent, List<(object, JObject)> fills)
    {
        var g = new GameObject((string)j["name"] ?? "GameObject") { active = (bool?)j["active"] ?? true };
        g.transform.SetParent(parent, false);
        foreach (JObject c in j["components"] ?? new JArray())
        {
            var t = FindType((string)c["type"]);
            fills.Add((g.Comp(t) ?? g.AddComponent(t), c));
        }
        foreach (JObject ch in j["children"] ?? new JArray()) Build(ch, g.transform, fills);
        return g;
    }

    static FieldInfo Field(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
            if (t.GetField(name, Fields) is FieldInfo f) return f;
        return null;
    }

    // Keys set fields (or "m_Key" fields) of a component or [Serializable] object.
    internal static void Fill(object target, JObject o, GameObject root)
    {
        var type = target.GetType();
        foreach (var p in o.Properties().Where(p => p.Name != "type"))
        {
            var f = Field(type, p.Name) ?? Field(type, "m_" + char.ToUpper(p.Name[0]) + p.Name.Substring(1))
                ?? throw new InvalidDataException("prefab: " + type.Name + " has no field " + p.Name);
            f.SetValue(target, Value(p.Value, f.FieldType, root));
        }
    }

    // "@path" = object/component in this prefab, "$Res/Path" = Resources.Load, "@path#Type.Method" = event call.
    static object Value(JToken v, Type t, GameObject root)
    {
        if (v.Type == JTokenType.Null) return null;
        if (typeof(UnityEventBase).IsAssignableFrom(t))
        {
            var e = (UnityEventBase)Activator.CreateInstance(t);
            foreach (var s in v is JArray a ? a.Values<string>() : new[] { (string)v })
            {
                int h = s.IndexOf('#'), dot = s.LastIndexOf('.');
                e.calls.Add(new PersistentCall { target = At(root, s.Substring(1, h - 1))?.Comp(FindType(s.Substring(h + 1, dot - h - 1))), method = s.Substring(dot + 1) });
            }
            return e;
        }
        bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        if (t.IsArray || list)
        {
            var et = list ? t.GetGenericArguments()[0] : t.GetElementType();
            var items = ((JArray)v).Select(x => Value(x, et, root)).ToArray();
            var arr = Array.CreateInstance(et, items.Length);
            Array.Copy(items, arr, items.Length);
            return list ? Activator.CreateInstance(t, arr) : arr;
        }
        if (v.Type == JTokenType.String && typeof(Object).IsAssignableFrom(t))
        {
            string s = (string)v;
            return s[0] == '@' ? As(At(root, s.Substring(1)), t) : Resources.Load(s.TrimStart('$'), t);
        }
        if (v is JObject jo && t.IsClass && t != typeof(string))
        {
            var inst = New(t);
            Fill(inst, jo, root);
            return inst;
        }
        return v.ToObject(t);
    }

    static GameObject At(GameObject root, string path) => path == "" ? root : root.transform.Find(path)?.go;

    static object New(Type t)
    {
        try { return Activator.CreateInstance(t, true); }
        catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
    }

    internal static T Clone<T>(T original, Transform parent) where T : Object
    {
        var src = original as GameObject ?? (original as Component).go;
        var map = new Dictionary<Object, Object>();
        GameObject copy;
        Engine.building++;
        try
        {
            copy = Tree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
        }
        finally
        {
            Engine.building--;
        }
        foreach (var g in map.Values.OfType<GameObject>()) g.template = false;
        if (parent != null) parent.children.Add(copy.transform);
        else Engine.roots.Add(copy);
        copy.transform.parentT = parent;
        if (parent == null) copy.transform.lp = src.transform.position;
        Engine.Changed(copy, false);
        return (T)map[original];
    }

    static GameObject Tree(GameObject s, Dictionary<Object, Object> map)
    {
        var g = new GameObject(s.objName) { active = s.active };
        map[s] = g;
        map[s.transform] = g.transform;
        (g.transform.lp, g.transform.ls, g.transform.lr) = (s.transform.lp, s.transform.ls, s.transform.lr);
        foreach (var c in s.comps.Where(c => !(c is Transform)))
        {
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g;
            g.comps.Add(n);
            map[c] = n;
        }
        foreach (var ch in s.transform.children) Tree(ch.go, map).transform.SetParent(g.transform, false);
        return g;
    }

    // Unity's serialization rules: public or [SerializeField] fields of serializable types; in-tree references re-pointed.
    static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
        for (var t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
                if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Copy(f.GetValue(from), map) is var v && v != Skip)
                    f.SetValue(to, v);
    }

    static object Copy(object v, Dictionary<Object, Object> map)
    {
        var t = v?.GetType();
        // A null field of a [Serializable] class type stays null in the copy here, while Unity's
        // serializer gives the clone a fresh instance in place of null.
        if (v == null || t.IsValueType || v is string) return v;
        if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
        if (v is Array a)
        {
            var r = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map) is var x && x != Skip) r.SetValue(x, i);
            return r;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var l = (IList)Activator.CreateInstance(t);
            foreach (var x in (IList)v) l.Add(Copy(x, map) is var y && y != Skip ? y : null);
            return l;
        }
        if (v is Delegate || t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
        // New builds the value's own runtime type, while Unity's serializer, without
        // [SerializeReference], rebuilds such a field as its declared type, so a derived object
        // there comes back as the base type.
        var n = New(t);
        CopyFields(v, n, map);
        return n;
    }
}
