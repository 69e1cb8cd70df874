// Stand-in for the Unity engine's built-in components (camera, renderers, 2D colliders and bodies,
// audio, animation). They keep the state that the scripts set and read; nothing is drawn, played or
// simulated. Physics2D.Raycast casts along its direction against the colliders' shapes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;

        public static Camera main
        {
            get { return EngineHost.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        private float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        /// <summary>Orthographic: the screen's centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // The result's z is p.z as given, and the camera's rotation is ignored; Unity adds the
            // camera's depth for an orthographic camera, so there a point with z 0 lands on the
            // camera's plane.
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material shared = new Material();
        /// <summary>
        /// Both properties return the one shared material here, so a change through material
        /// reaches every user of it; in Unity, reading material makes a copy for this renderer.
        /// </summary>
        public Material material { get { return shared; } set { shared = value; } }
        public Material sharedMaterial { get { return shared; } set { shared = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }
    public class TrailRenderer : Renderer
    {
        public int clearCount;
        public void Clear() { clearCount++; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual bool Holds(Vector2 p) { return false; }
        /// <summary>How far along the ray (unit direction) from an origin outside it the shape begins; infinity when it is missed.</summary>
        internal virtual float Entry(Vector2 origin, Vector2 direction) { return float.PositiveInfinity; }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Holds(Vector2 p)
        {
            return Vector2.Distance(p, transform.position) <= radius * Math.Abs(transform.lossyScale.x);
        }
        internal override float Entry(Vector2 origin, Vector2 direction)
        {
            Vector2 toCentre = (Vector2)transform.position - origin;
            float along = toCentre.x * direction.x + toCentre.y * direction.y, r = radius * Math.Abs(transform.lossyScale.x);
            float missBy = toCentre.x * toCentre.x + toCentre.y * toCentre.y - along * along;
            return along <= 0f || missBy > r * r ? float.PositiveInfinity : along - (float)Math.Sqrt(r * r - missBy);
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Holds(Vector2 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            return Math.Abs(local.x) <= size.x / 2f && Math.Abs(local.y) <= size.y / 2f;
        }
        /// <summary>Slabs in the box's own frame; a point at distance t maps there to from + step * t.</summary>
        internal override float Entry(Vector2 origin, Vector2 direction)
        {
            Vector2 from = transform.InverseTransformPoint(origin), step = (Vector2)transform.InverseTransformPoint(origin + direction) - from;
            float near = 0f, far = float.PositiveInfinity;
            foreach ((float o, float d, float half) in new[] { (from.x, step.x, size.x / 2f), (from.y, step.y, size.y / 2f) })
            {
                if (Math.Abs(d) < 1e-7f)
                {
                    if (Math.Abs(o) > half) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (-half - o) / d, t2 = (half - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public bool simulated = true;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float drag;
        public Vector2 centerOfMass;
        public RigidbodyConstraints2D constraints;

        public Vector2 position { get { return transform.position; } set { transform.position = value; } }
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
        }
        /// <summary>
        /// The body moves at once here; Unity moves it during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) { position = p; }
        public void MoveRotation(float angle) { rotation = angle; }
        /// <summary>
        /// Only an impulse changes the velocity here, and a plain force is dropped; Unity applies a
        /// force over the next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += force / mass; }
        /// <summary>
        /// The impulse is divided by the mass here; Unity divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) angularVelocity += torque / mass; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
    }

    /// <summary>What the host hands to OnCollisionEnter2D: the other object and the contact.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            // The contact point here is the other object's position; in Unity it is where the two
            // colliders touch.
            contacts = new[] { new ContactPoint2D { point = other.transform.position, normal = normal } };
        }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
        public Collider2D collider { get { return gameObject.GetComponent<Collider2D>(); } }
        public ContactPoint2D[] contacts { get; private set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string name)
        {
            // Only these two names are known here, and every other name gives -1; Unity also knows
            // its other built-in layers and the project's own.
            return name == "Default" ? 0 : name == "Ignore Raycast" ? 2 : -1;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        /// <summary>
        /// The nearest enabled collider of an active object in the mask along the ray, within the distance; one that
        /// holds the origin is hit there (the first of those). A zero direction finds only those.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 unit = direction.normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in EngineHost.ActiveComponents().OfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float t = c.Holds(origin) ? 0f : c.Entry(origin, unit);
                if (t <= distance && t < nearest)
                {
                    nearest = t;
                    hit = new RaycastHit2D { collider = c, point = origin + unit * t };
                }
            }
            return hit;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }
        /// <summary>Every clip this source was asked to play, one-shots and delayed plays too.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { if (enabled) { isPlaying = true; played.Add(clip); } }
        /// <summary>
        /// The delay is ignored here and the clip starts at once; Unity starts it after the delay.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { if (enabled) played.Add(oneShot); }
        /// <summary>
        /// Nothing plays and nothing is kept here; Unity makes a temporary object at the position
        /// that plays the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip oneShot, Vector3 position, float volume) { }

        internal override void EngineMessage(string message)
        {
            if (message == "OnEnable" && playOnAwake) Play();
            if (message == "OnDisable") isPlaying = false;
        }
    }

    public class AnimationClip : Object { }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float time;
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private readonly List<string> queue = new List<string>();
        public AnimationClip clip;
        public bool playAutomatically = true;
        /// <summary>The state playing now, or null.</summary>
        public string playing;

        public void AddClip(AnimationClip newClip, string newName)
        {
            newClip.name = newName;
            states[newName] = new AnimationState { name = newName, clip = newClip };
        }
        public AnimationClip GetClip(string clipName) { return states.TryGetValue(clipName, out AnimationState s) ? s.clip : null; }
        public AnimationState this[string stateName] { get { return states.TryGetValue(stateName, out AnimationState s) ? s : null; } }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string stateName)
        {
            if (!states.ContainsKey(stateName)) return false;
            queue.Clear();
            playing = stateName;
            states[stateName].time = 0f;
            return true;
        }
        public void PlayQueued(string stateName)
        {
            if (playing == null) Play(stateName); else queue.Add(stateName);
        }
        public void Stop() { playing = null; queue.Clear(); }

        /// <summary>Moves the playing state's time; blank clips have no length, so a queued one follows at the next frame.</summary>
        internal void Advance(float deltaTime)
        {
            if (playing == null) return;
            states[playing].time += deltaTime * states[playing].speed;
            if (queue.Count > 0) { playing = queue[0]; queue.RemoveAt(0); states[playing].time = 0f; }
        }

        internal override void EngineMessage(string message)
        {
            if (message == "OnEnable" && playAutomatically && clip != null) Play();
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set, in order.</summary>
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string triggerName) { triggers.Add(triggerName); }
    }

    public class Canvas : Behaviour { }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }
}
