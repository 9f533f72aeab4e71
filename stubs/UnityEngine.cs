// Stands in for the Unity engine (no engine is here): objects, components, the transform
// hierarchy, frames, coroutines and scene loading, only as far as the game's scripts and the host
// call them. Engine is the host's way in: it registers scenes and runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
    public string name { get; set; }
    internal bool destroyed;

    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
        var clone = Engine.Clone((GameObject)(Object)original);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return (T)(Object)clone;
    }
    public static void Destroy(Object o) => Engine.toDestroy.Add(o);
    public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;
    public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
}

public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool keep;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name = "New Game Object") {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this };
        components.Add(c);
        if (!Engine.loading && Engine.objects.Contains(this) && activeInHierarchy) Engine.Awake(c);
        return c;
    }
    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    public void SendMessage(string method) {
        foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, method);
    }
    public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
}

public class MonoBehaviour : Component {
    internal bool awoken, started;
    public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, it = routine });
    public void StartCoroutine(string methodName) =>
        StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Engine.Any).Invoke(this, null));
}

public class Transform : Component {
    internal Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 eulerAngles;

    public Transform parent => parentTransform;
    public Quaternion rotation { get => new Quaternion { euler = eulerAngles }; set => eulerAngles = value.euler; }
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    // A child follows its parent: world = parent position + parent scale x local position.
    public Vector3 position {
        get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
        set {
            if (parent == null) { localPosition = value; return; }
            Vector3 s = parent.lossyScale, d = value - parent.position;
            localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }
    }
    public void SetParent(Transform newParent, bool worldPositionStays) {
        var world = position;
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays) position = world;
    }
}

[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

public class WaitForSeconds {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public static class Time {
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

/// <summary>The host's side of the engine: scenes, frames and the live objects.</summary>
public static class Engine {
    internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Object> toDestroy = new List<Object>();
    internal static readonly List<Action> endOfFrame = new List<Action>();
    static readonly List<Routine> routines = new List<Routine>();
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    internal static bool loading;
    internal static int pendingLevel = -1;
    internal static int level;
    internal static string levelName => scenes[level].name;
    internal static int LevelIndex(string name) => scenes.FindIndex(s => s.name == name);
    public static bool quit { get; internal set; }

    internal class Routine { public MonoBehaviour owner; public IEnumerator it; public Func<bool> ready; }

    public static void AddScene(string name, Action build) => scenes.Add((name, build));

    /// <summary>Forgets every object, scene and routine, and reads PlayerPrefs from another folder.</summary>
    public static void Reset(string dataPath) {
        foreach (var g in objects.ToList()) Kill(g);
        routines.Clear(); toDestroy.Clear(); endOfFrame.Clear(); scenes.Clear();
        pendingLevel = -1; quit = false; Time.time = 0;
        Application.persistentDataPath = dataPath;
        PlayerPrefs.Reload();
    }

    /// <summary>Active objects of the scene (and kept ones), prefabs left out.</summary>
    public static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList();

    /// <summary>Takes an object and its children out of the frames: it becomes a prefab.</summary>
    public static void MakePrefab(GameObject root) {
        objects.Remove(root);
        foreach (var c in root.transform.children) MakePrefab(c.gameObject);
    }

    public static void Frame(float deltaTime) {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (var b in Behaviours().Where(b => !b.started)) {
            Awake(b);
            b.started = true;
            Call(b, "Start");
        }
        foreach (var b in Behaviours().Where(b => b.started)) {
            if (b && b.gameObject.activeInHierarchy) Call(b, "Update");
        }
        foreach (var r in routines.ToList()) {
            if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
            else if (r.ready()) { routines.Remove(r); Step(r); }
        }
        foreach (var a in endOfFrame.ToList()) { endOfFrame.Remove(a); a(); }
        foreach (var o in toDestroy.ToList()) Kill(o);
        toDestroy.Clear();
        Input.tapped = false;
        if (pendingLevel >= 0) Load();
    }

    /// <summary>OnApplicationPause to every script.</summary>
    public static void Pause(bool paused) {
        foreach (var b in Behaviours()) Call(b, "OnApplicationPause", paused);
    }

    static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

    internal static void Awake(Component c) {
        if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
    }

    /// <summary>Calls an engine message by name; an exception is logged and the frame goes on.</summary>
    internal static void Call(MonoBehaviour b, string method, params object[] args) {
        var m = b.GetType().GetMethod(method, Any, null, args.Select(a => a.GetType()).ToArray(), null);
        try { m?.Invoke(b, Any | BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Debug.Log(e); }
    }

    internal static void Step(Routine r) {
        bool more;
        try { more = r.it.MoveNext(); } catch (Exception e) { Debug.Log(e); more = false; }
        if (!more) return;
        object y = r.it.Current;
        float until = Time.time + ((y as WaitForSeconds)?.seconds ?? 0);
        r.ready = y is WWW www ? () => www.isDone : () => Time.time >= until;
        routines.Add(r);
    }

    static void Kill(Object o) {
        if (o.destroyed) return;
        o.destroyed = true;
        if (o is Component c) { c.gameObject.components.Remove(c); return; }
        var g = (GameObject)o;
        foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
        foreach (var comp in g.components) comp.destroyed = true;
        g.transform.parent?.children.Remove(g.transform);
        objects.Remove(g);
    }

    static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

    static void Load() {
        level = pendingLevel;
        pendingLevel = -1;
        foreach (var g in objects.ToList()) if (!Root(g).keep) Kill(g);
        loading = true;
        try { scenes[level].build(); } finally { loading = false; }
        foreach (var b in Behaviours()) Awake(b);
    }

    /// <summary>Clones a prefab with its children and components: public fields are copied, and a
    /// field pointing inside the original points at the same part of the clone.</summary>
    internal static GameObject Clone(GameObject original) {
        var map = new Dictionary<Object, Object>();
        var clone = CopyTree(original, null, map);
        clone.name = original.name + "(Clone)";
        foreach (var pair in map) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
        if (!loading) foreach (var c in map.Values.OfType<MonoBehaviour>()) if (c.gameObject.activeInHierarchy) Awake(c);
        return clone;
    }

    static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
        var copy = new GameObject(source.name);
        copy.SetActive(source.activeSelf);
        copy.transform.SetParent(parent, false);
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localScale = source.transform.localScale;
        copy.transform.eulerAngles = source.transform.eulerAngles;
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (var c in source.components.Where(c => !(c is Transform))) {
            var n = (Component)Activator.CreateInstance(c.GetType());
            n.gameObject = copy;
            copy.components.Add(n);
            map[c] = n;
        }
        foreach (var child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
        return copy;
    }

    static void CopyFields(object source, object target, Dictionary<Object, Object> map) {
        for (var t = source.GetType(); t != null; t = t.BaseType)
            foreach (var f in t.GetFields(Any | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
    }

    static object CopyValue(object v, Dictionary<Object, Object> map) {
        if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
        if (v is IList list && v.GetType().IsGenericType) {
            var copy = (IList)Activator.CreateInstance(v.GetType());
            foreach (var e in list) copy.Add(CopyValue(e, map));
            return copy;
        }
        if (v != null && v.GetType().IsClass && v.GetType().IsSerializable && !(v is string)) {
            var copy = Activator.CreateInstance(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
        return v;
    }
}
}
