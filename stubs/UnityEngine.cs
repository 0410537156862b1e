// Stands in for the Unity engine core (UnityEngine): objects, components, messages, the frame loop and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    internal string objName;
    internal bool destroyed;

    public string name
    {
        get => this is Component c ? c.go.objName : objName;
        set { if (this is Component c) c.go.objName = value; else objName = value; }
    }

    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static implicit operator bool(Object o) => !Dead(o);
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object => Assets.Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Assets.Clone(original, parent);
    public static void Destroy(Object obj) { if (obj) Engine.pending.Add(obj); }
    public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
    public static void DestroyObject(Object obj) => Destroy(obj);
    public static void DontDestroyOnLoad(Object obj) => ((obj as GameObject) ?? ((Component)obj).go).transform.root.go.keep = true;
    public static T FindObjectOfType<T>() where T : Object => Engine.Active().SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal readonly List<Component> comps = new List<Component>();
    internal bool active = true, keep, template;

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => !template && !destroyed && active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

    public GameObject(string name, params Type[] components)
    {
        objName = name;
        template = Engine.building > 0;
        // Every object gets a RectTransform in this stub, while Unity gives a new GameObject a
        // plain Transform.
        transform = new RectTransform { go = this };
        comps.Add(transform);
        if (!template) Engine.roots.Add(this);
        foreach (var t in components) AddComponent(t);
    }

    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        active = value;
        Engine.Changed(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        if (Comp(type) is Transform tr) return tr;
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (Comp(r.type) == null) AddComponent(r.type);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this;
        comps.Add(c);
        if (c is Behaviour b && activeInHierarchy) Engine.Activate(b);
        return c;
    }

    internal Component Comp(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();

    internal IEnumerable<GameObject> Tree(bool all) =>
        all || active ? transform.children.ToArray().SelectMany(c => c.go.Tree(all)).Prepend(this) : Enumerable.Empty<GameObject>();
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parentT)
            if (t.go.GetComponent<T>() is T x) return x;
        return default;
    }
}

// Positions and scales compose down the tree; rotations are Euler angles that add up.
public class Transform : Component
{
    internal Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 lp, ls = new Vector3(1, 1, 1);
    internal Quaternion lr;

    public Transform parent => parentT;
    public Transform root => parentT == null ? this : parentT.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Vector3 localPosition { get => lp; set => lp = value; }
    public Vector3 localScale { get => ls; set => ls = value; }

    public Transform Find(string path)
    {
        Transform t = this;
        foreach (var part in path.Split('/'))
            if ((t = t.children.FirstOrDefault(c => c.go.objName == part)) == null) return null;
        return t;
    }

    public void SetParent(Transform p, bool worldPositionStays)
    {
        bool was = go.activeInHierarchy;
        Vector3 wp = position;
        if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
        parentT = p;
        if (p != null) p.children.Add(this); else if (!go.template) Engine.roots.Add(go);
        // With worldPositionStays this stub keeps only the world position, while Unity also
        // adjusts local rotation and scale so that world rotation and scale stay the same.
        if (worldPositionStays) position = wp;
        Engine.Changed(go, was);
    }

    internal Vector3 Scale => parentT == null ? ls : Mul(parentT.Scale, ls, false);
    static Vector3 Mul(Vector3 a, Vector3 b, bool div) => div
        ? new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z)
        : new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    public Vector3 position
    {
        // The world position here scales the local offset by the parent's scale but ignores the
        // parent's rotation, unlike Unity, which also rotates the offset.
        get => parentT == null ? lp : parentT.position + Mul(parentT.Scale, lp, false);
        set => lp = parentT == null ? value : Mul(value - parentT.position, parentT.Scale, true);
    }

    public Quaternion rotation
    {
        get => parentT == null ? lr : new Quaternion { e = parentT.rotation.e + lr.e };
        set => lr = new Quaternion { e = value.e - (parentT == null ? Vector3.zero : parentT.rotation.e) };
    }
}

public class RectTransform : Transform
{
}

public class Behaviour : Component
{
    [SerializeField] internal bool m_Enabled = true;
    internal bool live;
    public bool isActiveAndEnabled => live;

    public bool enabled
    {
        get => m_Enabled;
        set
        {
            m_Enabled = value;
            if (go.activeInHierarchy && value) Engine.Activate(this);
            else if (!value) Engine.Disable(this);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    internal readonly List<Coroutine> routines = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = this };
        c.stack.Push(routine);
        routines.Add(c);
        Engine.routines.Add(c);
        c.Step();
        return c;
    }

    public void StopAllCoroutines() { foreach (var c in routines.ToArray()) c.Stop(); }
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal Coroutine waitFor;
    internal bool done;
    internal int frame;

    internal void Stop()
    {
        done = true;
        owner.routines.Remove(this);
        Engine.routines.Remove(this);
    }

    // Runs to the next yield that waits; nested enumerators and waits run on this coroutine's stack.
    internal void Step()
    {
        frame = Time.frameCount;
        while (!done && (waitFor == null || waitFor.done))
        {
            waitFor = null;
            if (stack.Count == 0) { Stop(); return; }
            var top = stack.Peek();
            try
            {
                if (!top.MoveNext()) { stack.Pop(); continue; }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return;
            }
            switch (top.Current)
            {
                case IEnumerator e: stack.Push(e); break;
                case Coroutine c: waitFor = c; break;
                case WaitForSecondsRealtime w: stack.Push(w.Run()); break;
                default: return;
            }
        }
    }
}

public sealed class WaitForSecondsRealtime
{
    readonly float seconds;
    public WaitForSecondsRealtime(float time) { seconds = time; }

    internal IEnumerator Run()
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end) yield return null;
    }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class RequireComponent : Attribute
{
    internal readonly Type type;
    public RequireComponent(Type requiredComponent) { type = requiredComponent; }
}

public static class Time
{
    const float Step = 1f / 60f;
    public static float timeScale = 1;
    /// <summary>
    /// deltaTime is a fixed sixtieth of a second times timeScale, while Unity measures the real
    /// length of each frame.
    /// </summary>
    public static float deltaTime => Step * timeScale;
    public static float time { get; internal set; }
    /// <summary>
    /// realtimeSinceStartup moves only when Engine.Frame runs, by a sixtieth of a second each time,
    /// unlike Unity, which follows the wall clock; a WaitForSecondsRealtime of one second therefore
    /// lasts 60 frames.
    /// </summary>
    public static float realtimeSinceStartup { get; internal set; }
    public static int frameCount { get; internal set; }
}

// Non-Unity hooks: the start and the tests play the engine's part through these.
public static class Engine
{
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal static readonly List<Object> pending = new List<Object>();
    internal static readonly List<Coroutine> routines = new List<Coroutine>();
    internal static int building;
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

    public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

    public static void Frame()
    {
        if (SceneManager.pending != null) SceneManager.LoadPending();
        Time.frameCount++;
        Time.time += Time.deltaTime;
        Time.realtimeSinceStartup += 1f / 60f;
        for (int pass = 0; pass < 10 && Behaviours().Where(b => !b.started && !pending.Contains(b) && !pending.Contains(b.go)).ToList() is var todo && todo.Count > 0; pass++)
            foreach (var b in todo)
                if (b.live && !b.started && (b.started = true) && Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
        Triggers();
        Send("Update");
        foreach (var c in routines.ToArray()) if (!c.done && c.frame != Time.frameCount) c.Step();
        DG.Tweening.DOTween.Tick(Time.deltaTime);
        Send("LateUpdate");
        var dead = pending.ToArray();
        pending.Clear();
        foreach (var o in dead) Kill(o);
        Input.EndFrame();
    }

    public static void Reset()
    {
        foreach (var g in roots.ToArray()) Kill(g);
        pending.Clear();
        routines.Clear();
        touching.Clear();
        SceneManager.scenes.Clear();
        SceneManager.pending = null;
        DG.Tweening.DOTween.tweens.Clear();
        Resources.Clear();
        PlayerPrefs.Clear();
        Input.Clear();
        Time.time = Time.realtimeSinceStartup = Time.frameCount = 0;
        Time.timeScale = 1;
        Application.platform = RuntimePlatform.Android;
    }

    // Sends a message to every live behaviour (as the engine does for OnApplicationPause/OnApplicationQuit).
    public static void Send(string message, params object[] args)
    {
        foreach (var b in Behaviours()) if (b.live && b.started) Call(b, message, args);
    }

    // "Name[i]" picks the i-th (from 0) of same-named siblings.
    public static GameObject Find(string path)
    {
        IEnumerable<GameObject> level = roots;
        GameObject g = null;
        foreach (var part in path.Split('/'))
        {
            int b = part.IndexOf('['), i = b < 0 ? 0 : int.Parse(part[(b + 1)..^1]);
            string name = b < 0 ? part : part[..b];
            if ((g = level.Where(c => c.objName == name).ElementAtOrDefault(i)) == null) return null;
            level = g.transform.children.Select(c => c.go);
        }
        return g;
    }

    // The renderer's stand-in: active objects with their texts, sprites and values.
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var g in roots.SelectMany(r => r.Tree(false)))
        {
            for (var t = g.transform.parentT; t != null; t = t.parentT) sb.Append("  ");
            sb.Append(g.objName);
            foreach (var c in g.comps)
                sb.Append(c switch
                {
                    UI.Text t => " \"" + t.text + "\"",
                    UI.Image { sprite: not null } im => " [" + im.sprite.name + "]",
                    SpriteRenderer { sprite: not null } sr => " [" + sr.sprite.name + "]",
                    UI.Slider s => " <" + s.value + ">",
                    UI.Toggle t => t.isOn ? " (on)" : " (off)",
                    UI.InputField f => " {" + f.text + "}",
                    _ => ""
                });
            sb.Append('\n');
        }
        return sb.ToString();
    }

    internal static List<GameObject> Active() => roots.ToArray().SelectMany(g => g.Tree(false)).ToList();
    static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(b => b.live).ToList();

    // Box overlaps that begin this frame send OnTriggerEnter2D to both objects' behaviours.
    static void Triggers()
    {
        var boxes = Active().SelectMany(g => g.comps.OfType<BoxCollider2D>()).Where(c => c.live).ToArray();
        var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        for (int i = 0; i < boxes.Length; i++)
            for (int j = i + 1; j < boxes.Length; j++)
                if (boxes[i].go != boxes[j].go && boxes[i].Overlaps(boxes[j])) now.Add((boxes[i], boxes[j]));
        // Only OnTriggerEnter2D is sent, and no Rigidbody2D or trigger flag is needed, while Unity
        // also sends OnTriggerStay2D and OnTriggerExit2D.
        foreach (var (a, b) in now.Except(touching))
        {
            foreach (var m in a.go.comps.OfType<MonoBehaviour>().ToArray()) if (m.awoken && a) Call(m, "OnTriggerEnter2D", b);
            foreach (var m in b.go.comps.OfType<MonoBehaviour>().ToArray()) if (m.awoken && b) Call(m, "OnTriggerEnter2D", a);
        }
        touching = now;
    }

    internal static void Changed(GameObject g, bool was)
    {
        bool now = g.activeInHierarchy;
        if (now == was) return;
        foreach (var x in g.Tree(true).ToList())
            foreach (var b in x.comps.OfType<Behaviour>().ToArray())
                if (!now)
                {
                    if (b is MonoBehaviour m) m.StopAllCoroutines();
                    Disable(b);
                }
                else if (x.activeInHierarchy) Activate(b);
    }

    internal static void Activate(Behaviour b)
    {
        if (b is MonoBehaviour m && !m.awoken && (m.awoken = true)) Call(m, "Awake");
        if (b.m_Enabled && !b.live && b.go.activeInHierarchy && !b.destroyed && (b.live = true) && b is MonoBehaviour mb) Call(mb, "OnEnable");
    }

    internal static void Disable(Behaviour b)
    {
        if (b.live && !(b.live = false) && b is MonoBehaviour m) Call(m, "OnDisable");
    }

    internal static void Kill(Object o)
    {
        if (!o || o is Transform) return;
        var all = o is GameObject g ? g.Tree(true).ToList() : null;
        var comps = all?.SelectMany(x => x.comps).ToList() ?? new List<Component> { (Component)o };
        foreach (var b in comps.OfType<Behaviour>()) Disable(b);
        foreach (var c in comps)
        {
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                if (m.awoken) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }
        if (all == null) ((Component)o).go.comps.Remove((Component)o);
        else
        {
            all.ForEach(x => x.destroyed = true);
            all[0].transform.parentT?.children.Remove(all[0].transform);
            roots.Remove(all[0]);
        }
    }

    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

    // Messages are found by name, private ones too, most derived first.
    internal static MethodInfo Method(Type type, string name, int args)
    {
        if (methods.TryGetValue((type, name, args), out var m)) return m;
        for (var t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
        return methods[(type, name, args)] = m;
    }

    internal static object Call(object target, string name, params object[] args)
    {
        try
        {
            return Method(target.GetType(), name, args.Length)?.Invoke(target, args.Length == 0 ? null : args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
            return null;
        }
    }
}
