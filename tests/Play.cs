// Test helper: a fresh start of the app on the engine stand-in, with the example's scenes, and the
// player's frames, touches, keys and taps.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// A fresh start of the app: the game's statics as at launch,
    /// the prefs that <paramref name="saved"/> writes, the main menu, and then, half a second later, the scene asked for.
    /// </summary>
    public static void Start(int scene, Action saved = null)
    {
        Scenes.Register();
        if (launch == null)
        {
            launch = Statics().ToDictionary(f => f, f => f.GetValue(null));
            EngineHost.Load(0);
            codes = new System.Collections.Generic.Dictionary<int, int>(LevelPrefs.LevelCodes);
        }
        EngineHost.Reset();
        foreach (var (field, value) in launch)
            field.SetValue(null, value is Array a ? a.Clone() : value is System.Collections.IDictionary d ? Activator.CreateInstance(d.GetType()) : value);
        saved?.Invoke();
        EngineHost.Load(0);
        EngineHost.Frame();
        if (scene == 0) return;
        Run(0.5f);
        Load(scene);
    }

    /// <summary>A new start of the app, as <see cref="Start"/>, that keeps what the game saved.</summary>
    public static void Restart(int scene)
    {
        var prefs = (System.Collections.Generic.IDictionary<string, object>)typeof(PlayerPrefs).GetField("values", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var saved = prefs.ToList();
        Start(scene, () => { foreach (var (key, value) in saved) prefs[key] = value; });
    }

    private static System.Collections.Generic.Dictionary<FieldInfo, object> launch;
    /// <summary>LevelPrefs' table of level codes, as the game builds it.</summary>
    public static System.Collections.Generic.Dictionary<int, int> codes;

    private static System.Collections.Generic.IEnumerable<FieldInfo> Statics()
    {
        return typeof(LevelPrefs).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
    }

    /// <summary>Loads a scene as a script would, and runs its first frame.</summary>
    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Frame();
        EngineHost.Frame();
    }

    public static int Scene => SceneManager.GetActiveScene().buildIndex;

    public static void Run(float seconds) => EngineHost.Run(seconds);

    public static void Until(Func<bool> condition) => Assert.True(EngineHost.RunUntil(condition, 10f));

    /// <summary>An object by its path from an active root object, inactive children included.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Transform t = GameObject.Find(names[0]).transform;
        foreach (string name in names.Skip(1)) t = t.Find(name);
        return t.gameObject;
    }

    public static T Get<T>(string path) => Find(path).GetComponent<T>();

    public static void Press(string path) => Assert.True(Get<Button>(path).Press());

    public static void Key(KeyCode key)
    {
        EngineHost.Keys.Add(key);
        EngineHost.Frame();
    }

    /// <summary>A finger at a world point, moved by <paramref name="delta"/> screen pixels this frame.</summary>
    public static Touch Finger(int id, TouchPhase phase, Vector2 world, Vector2 delta = default)
    {
        return new Touch { fingerId = id, phase = phase, position = Camera.main.WorldToScreenPoint(world), deltaPosition = delta, deltaTime = EngineHost.FrameTime };
    }

    public static void Frame(params Touch[] touches)
    {
        EngineHost.Touches.AddRange(touches);
        EngineHost.Frame();
    }

    /// <summary>A one-finger pull from the middle of the Touch area by <paramref name="by"/>, lifted at the end.</summary>
    public static Vector2 Pull(Vector2 by, bool lift = true)
    {
        Vector2 grab = GameObject.Find("Touch").transform.position;
        Frame(Finger(0, TouchPhase.Began, grab));
        Frame(Finger(0, TouchPhase.Moved, grab + by));
        if (lift) Frame(Finger(0, TouchPhase.Ended, grab + by));
        return grab;
    }

    public static GameObject Ball => GameObject.FindWithTag("Player");

    /// <summary>What the physics sends when the ball reaches the target.</summary>
    public static void BallInTarget(GameObject ball = null) => GameObject.Find("Target").SendMessage("OnTriggerEnter2D", (ball ?? Ball).GetComponent<Collider2D>());

    /// <summary>Saved progress: level n (1-based) has the status and best time given, the rest locked.</summary>
    public static void Progress(byte[] statuses, float[] times)
    {
        byte[] all = Enumerable.Repeat((byte)255, 500).ToArray();
        float[] allTimes = Enumerable.Repeat(1000000f, 500).ToArray();
        for (int i = 0; i < statuses.Length; i++)
        {
            all[codes[i]] = statuses[i];
            allTimes[codes[i]] = times[i];
        }
        PlayerPrefs.SetString("LevelStatus", Convert.ToBase64String(all));
        PlayerPrefs.SetString("LevelElapsedTime", string.Join(",", allTimes));
    }
}
