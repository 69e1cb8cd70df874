// Stand-in for the Unity engine's services: Time, Input, Screen, Application, PlayerPrefs (in memory),
// immediate-mode GUI, the Android bridge, Social, scene management, UnityEvent, Analytics and Unity
// Ads. Each keeps what it was asked, so the host can read it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeSinceLevelLoad { get { return (float)sinceLoad; } }
        public static float time { get { return (float)scaled; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        private static double scaled, unscaled;
        internal static double sinceLoad, fixedTime;

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaled += step;
            scaled += deltaTime;
            sinceLoad += deltaTime;
        }
        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            scaled = unscaled = sinceLoad = fixedTime = 0;
        }
    }

    public static class Input
    {
        public static Touch[] touches { get; internal set; } = new Touch[0];
        internal static KeyCode[] keys = new KeyCode[0];
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public enum SystemLanguage
    {
        Catalan, Chinese, Dutch, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish,
        Turkish, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>Set once a script asked the app to quit; the scripts then get OnApplicationQuit.</summary>
        public static bool quitRequested;
        public static void Quit()
        {
            quitRequested = true;
            EngineHost.Broadcast("OnApplicationQuit");
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        /// <summary>The labels drawn in this frame's OnGUI.</summary>
        public static readonly List<string> labels = new List<string>();
        /// <summary>
        /// The body is empty, so nothing is drawn and, unlike Label, no record of the call is kept;
        /// Unity draws the texture in the given rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>
        /// Dispose does nothing here; in Unity it releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>The Android bridge: answers the device's API level, which EngineHost holds.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;
        public AndroidJavaClass(string className) { this.className = className; }
        /// <summary>
        /// Only Build.VERSION.SDK_INT is answered, from EngineHost.AndroidSdkInt. Any other class
        /// or field throws NotSupportedException, where Unity reads the named static field through
        /// JNI.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (className == "android.os.Build$VERSION" && fieldName == "SDK_INT") return (T)(object)EngineHost.AndroidSdkInt;
            throw new NotSupportedException(className + "." + fieldName);
        }
    }

    /// <summary>Hands each call to the active social platform, which PlayGamesPlatform.Activate sets.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings { get { return EngineHost.Scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = EngineHost.activeScene }; }
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.pendingScene = sceneBuildIndex; }
        internal static void RaiseLoaded()
        {
            // The mode passed is always Single; Unity passes the mode the scene was loaded with.
            if (sceneLoaded != null) sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners, plus the listeners a scene stores (target, method, argument), which copies keep.</summary>
    public abstract class UnityEventBase
    {
        private List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

        public void AddPersistentListener(Object target, string method, object argument = null)
        {
            persistent.Add((target, method, argument));
        }

        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => ((Object)map(p.target), p.method, map(p.argument))).ToList();
            return copy;
        }

        protected void InvokePersistent(object dynamicArgument)
        {
            foreach ((Object target, string method, object argument) in persistent.ToList())
            {
                System.Reflection.MethodInfo m = target.GetType().GetMethod(method);
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument ?? dynamicArgument });
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>The events sent, in order.</summary>
        public static readonly List<string> events = new List<string>();
        /// <summary>
        /// Nothing is sent and the result is always Ok, while Unity's CustomEvent can return other
        /// AnalyticsResult values when the event is not sent.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Unity Ads: a video is ready only when the host says so; a shown video always finishes.</summary>
    public static class Advertisement
    {
        public static bool ready;
        /// <summary>The placements shown, "" for the default one.</summary>
        public static readonly List<string> shown = new List<string>();
        public static bool IsReady() { return ready; }
        /// <summary>
        /// The placementId is ignored, so every placement is ready exactly when the one flag is
        /// set; Unity Ads answers per placement.
        /// </summary>
        public static bool IsReady(string placementId) { return ready; }
        public static void Show() { Show("", null); }
        public static void Show(string placementId, ShowOptions options)
        {
            shown.Add(placementId);
            if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
        }
    }
}
