// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, coroutines and invokes). No engine runs on this machine, so
// this runs the game's scripts by the engine's rules; EngineHost (Host.cs) drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be cloned here, and a component throws at the cast; Unity
            // clones a component's whole object and returns the matching component on the copy.
            return (T)(Object)EngineHost.Clone((GameObject)(Object)original, parent);
        }
        public static void Destroy(Object obj)
        {
            // A component is removed at once here, with no OnDisable or OnDestroy call; Unity
            // destroys it after the current frame's update and calls those.
            if (obj is GameObject go) EngineHost.DestroyObject(go);
            else if (obj is Component c && c.gameObject != null) { c.destroyed = true; c.gameObject.components.Remove(c); }
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component c ? c.gameObject : (GameObject)obj;
            // This marks the root of a child object too; Unity only keeps root objects and warns
            // about a child.
            go.transform.root.gameObject.keep = true;
        }
        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineHost.ActiveComponents().Where(type.IsInstanceOfType).Cast<Object>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            EngineHost.objects.Add(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { EngineHost.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            if (type.Namespace == "UnityEngine.UI" || type == typeof(Canvas)) MakeRect();
            if (type == typeof(RectTransform)) { MakeRect(); return transform; }
            Component c = (Component)Activator.CreateInstance(type, true);
            // As the engine's serializer does, a script's serialized text starts empty, not null.
            if (type.Assembly != typeof(Object).Assembly)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.FieldType == typeof(string) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null) f.SetValue(c, "");
            c.gameObject = this;
            components.Add(c);
            if (!EngineHost.loading && activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        private void MakeRect()
        {
            if (transform is RectTransform) return;
            RectTransform rect = new RectTransform();
            rect.gameObject = this;
            rect.CopyLocal(transform);
            Transform parent = transform.parent;
            int index = parent == null ? -1 : parent.children.IndexOf(transform);
            foreach (Transform child in transform.children) { child.parentTransform = rect; rect.children.Add(child); }
            if (parent != null) { parent.children[index] = rect; rect.parentTransform = parent; }
            components[0] = rect;
            transform = rect;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public bool CompareTag(string t) { return tag == t; }

        /// <summary>Calls the named method, private ones too, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) EngineHost.Call(b, methodName, value);
        }

        /// <summary>
        /// Only a whole name is matched here; Unity also takes a path, with names of the parent and
        /// the child joined by a slash.
        /// </summary>
        public static GameObject Find(string name) { return EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }
        /// <summary>
        /// A tag that is not defined gives null here; Unity throws for it.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public bool CompareTag(string t) { return gameObject.CompareTag(t); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }

        /// <summary>What a built-in component does on Awake, OnEnable and OnDisable.</summary>
        internal virtual void EngineMessage(string message) { }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started, onEnableCalled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (value && awoken && gameObject.activeInHierarchy) EngineHost.Enable(this);
                if (!value) EngineHost.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.target == this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)EngineHost.Method(GetType(), methodName).Invoke(this, null), methodName);
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                EngineHost.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = this, name = methodName, routine = routine };
            EngineHost.coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this && c.name == methodName)) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.coroutines.Where(c => c.owner == this)) c.done = true; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal double resumeAt;
        internal bool realtime;
        internal int steppedFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A wait in unscaled time, so it ends while timeScale is zero.</summary>
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 localEuler;
        private Vector3 localScl = Vector3.one;

        internal void CopyLocal(Transform other)
        {
            localPos = other.localPos;
            localEuler = other.localEuler;
            localScl = other.localScl;
            if (this is RectTransform r && other is RectTransform o) r.sizeDelta = o.sizeDelta;
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only a direct child's name is matched here; Unity also takes a path with names joined by
        /// slashes.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Transform FindChild(string n) { return Find(n); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position, worldEuler = eulerAngles;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) { position = world; eulerAngles = worldEuler; }
            if (wasActive != gameObject.activeInHierarchy) EngineHost.ActiveChanged(gameObject, wasActive);
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return Wrap(localEuler); } set { localEuler = value; } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            }
        }
        public Vector3 eulerAngles
        {
            get { return Wrap(parentTransform == null ? localEuler : parentTransform.eulerAngles + localEuler); }
            set { localEuler = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }
        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        /// <summary>2D: scale, then turn about z, then move.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            // Only the turn about z is used here; Unity applies the full rotation about all three
            // axes.
            Vector2 turned = new Vector2(p.x * s.x, p.y * s.y).Rotate(eulerAngles.z);
            Vector3 o = position;
            return new Vector3(o.x + turned.x, o.y + turned.y, o.z + p.z * s.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, o = position;
            Vector2 back = new Vector2(p.x - o.x, p.y - o.y).Rotate(-eulerAngles.z);
            return new Vector3(back.x / s.x, back.y / s.y, (p.z - o.z) / s.z);
        }

        private static Vector3 Wrap(Vector3 v) { return new Vector3(Deg(v.x), Deg(v.y), Deg(v.z)); }
        private static float Deg(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
    }

    /// <summary>A UI transform: anchoredPosition stands for the local x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
