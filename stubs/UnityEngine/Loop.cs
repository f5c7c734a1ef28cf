// Stand-in for Unity's player loop and runtime services (Unity can't be had here): the frame loop
// that the host drives with Engine.Frame, script callbacks, coroutines and yield instructions,
// Invoke, deferred Destroy, levels, Time, Application, Debug, PlayerPrefs, JsonUtility and Cursor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    // The host's handle on the engine (tests and the example drive the game through it).
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly List<string> levels = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static double fixedAccumulator;
        internal static bool inFixedStep;

        class InvokeCall
        {
            internal MonoBehaviour target;
            internal string method;
            internal double due;
            internal int frame;
        }

        class PendingDestroy
        {
            internal Object target;
            internal double due;
        }

        // Runs one frame of the given length in seconds.
        public static void Frame(float deltaTime)
        {
            if (deltaTime < 0f)
            {
                deltaTime = 0f;
            }
            Time.frameCount++;
            Time.frameDelta = deltaTime;
            Time.now += Time.frameDelta;

            RunStarts();
            fixedAccumulator += Time.frameDelta;
            // All the whole fixed steps that fit in the accumulated time run in this frame, with
            // no upper bound, whereas Unity limits the fixed steps of one frame through
            // Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                try
                {
                    RunCallback("FixedUpdate");
                    Physics.Step(Time.fixedDeltaTime);
                    Resume(Coroutine.Wait.FixedUpdate);
                }
                finally
                {
                    inFixedStep = false;
                }
            }
            RunStarts();
            RunCallback("Update");
            Resume(Coroutine.Wait.NextFrame);
            RunInvokes();
            RunEngineHooks();
            RunCallback("LateUpdate");
            GUI.BeginPass();
            RunCallback("OnGUI");
            Resume(Coroutine.Wait.EndOfFrame);
            RunDestroys();
            CFInput.EndFrame();
        }

        // Destroys every object (scene, kept and prefabs) and clears time, levels and records.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            levels.Clear();
            builders.Clear();
            fixedAccumulator = 0;
            inFixedStep = false;
            Time.Reset();
            Physics.Reset();
            Application.Reset();
            PlayerPrefs.ClearCache();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Random.Reset();
            PhotonNetwork.Reset();
            CFInput.Reset();
            GUI.Reset();
            AudioSource.Reset();
            AccountService.Reset();
        }

        // A GameObject that is an asset: it and everything under it stay out of the scene.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        // Application.LoadLevel(name) runs the builder; the level index is the registration order.
        public static void RegisterLevel(string name, Action build)
        {
            if (!levels.Contains(name))
            {
                levels.Add(name);
            }
            builders[name] = build;
        }

        internal static void LoadLevel(string name)
        {
            int index = levels.IndexOf(name);
            // A name that was never registered is appended as a new level and loaded with no
            // builder, so the scene is just cleared; Unity instead reports that a level not in the
            // build cannot be loaded.
            if (index < 0)
            {
                levels.Add(name);
                index = levels.Count - 1;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parentRef == null && !go.asset && !go.kept)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            Action build;
            if (builders.TryGetValue(name, out build) && build != null)
            {
                build();
            }
            foreach (MonoBehaviour mb in SceneScripts())
            {
                if (!mb.destroyed && Messages.Has(mb, "OnLevelWasLoaded"))
                {
                    Messages.Deliver(mb, "OnLevelWasLoaded", index, true);
                }
            }
        }

        // Active objects of the scene, in creation order.
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.inScene && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        static List<MonoBehaviour> SceneScripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static bool Active(GameObject go)
        {
            return !go.destroyed && go.inScene && go.activeInHierarchy;
        }

        // Awake (first time) and OnEnable for scripts that are now active; coroutines stop for
        // scripts that are no longer active.
        internal static void Sync(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null)
                    {
                        SyncBehaviour(mb);
                    }
                }
            }
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectTree(child.gameObjectRef, tree);
            }
        }

        internal static void SyncBehaviour(MonoBehaviour mb)
        {
            if (mb.destroyed)
            {
                return;
            }
            if (Active(mb.gameObjectRef))
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Messages.Callback(mb, "Awake");
                }
                if (!mb.destroyed && mb.enabledFlag && !mb.live && Active(mb.gameObjectRef))
                {
                    mb.live = true;
                    Messages.Callback(mb, "OnEnable");
                }
            }
            else
            {
                // A script whose object leaves the active hierarchy gets no OnDisable here, unlike
                // Unity, which calls OnDisable on deactivation as well as stopping the coroutines.
                StopCoroutines(mb);
                mb.live = false;
            }
        }

        internal static void SyncEnabled(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.destroyed || !Active(mb.gameObjectRef))
            {
                return;
            }
            if (mb.enabledFlag && !mb.live)
            {
                mb.live = true;
                Messages.Callback(mb, "OnEnable");
            }
            else if (!mb.enabledFlag)
            {
                // Disabling only clears the live flag and sends no OnDisable message, which Unity
                // sends when an enabled script is disabled.
                mb.live = false;
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledFlag && mb.awoken && Active(mb.gameObjectRef);
        }

        // Start runs once, before the script's first FixedUpdate/Update; an IEnumerator Start runs
        // as a coroutine.
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in SceneScripts())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Messages.Callback(mb, "Start");
                }
            }
        }

        static void RunCallback(string method)
        {
            foreach (MonoBehaviour mb in SceneScripts())
            {
                if (mb.started && Runs(mb) && Messages.Has(mb, method))
                {
                    Messages.Callback(mb, method);
                }
            }
        }

        static void RunEngineHooks()
        {
            foreach (GameObject go in SceneObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (c.destroyed || ((object)b != null && !b.enabledFlag) || !Active(go))
                    {
                        continue;
                    }
                    try
                    {
                        c.EngineFrame(Time.frameDelta);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour script, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.script = script;
            co.routine = routine;
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if ((object)co.script == (object)mb)
                {
                    co.done = true;
                }
            }
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            bool moved;
            try
            {
                moved = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            if (!moved)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            co.frame = Time.frameCount;
            co.dueTime = 0;
            if (y is WaitForSeconds)
            {
                co.wait = Coroutine.Wait.NextFrame;
                co.dueTime = Time.now + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForSecondsRealtime)
            {
                co.wait = Coroutine.Wait.NextFrame;
                co.dueTime = Time.now + ((WaitForSecondsRealtime)y).seconds;
            }
            else if (y is WaitForFixedUpdate)
            {
                co.wait = Coroutine.Wait.FixedUpdate;
            }
            else if (y is WaitForEndOfFrame)
            {
                co.wait = Coroutine.Wait.EndOfFrame;
            }
            else
            {
                // null or anything else: the next frame.
                co.wait = Coroutine.Wait.NextFrame;
            }
        }

        static void Resume(Coroutine.Wait wait)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.wait != wait)
                {
                    continue;
                }
                if (co.script.destroyed || !Active(co.script.gameObjectRef))
                {
                    co.done = true;
                    continue;
                }
                if (wait == Coroutine.Wait.NextFrame)
                {
                    if (co.frame >= Time.frameCount || Time.now < co.dueTime)
                    {
                        continue;
                    }
                }
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time)
        {
            InvokeCall call = new InvokeCall();
            call.target = target;
            call.method = method;
            call.due = Time.now + time;
            call.frame = Time.frameCount;
            invokes.Add(call);
        }

        static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.target.destroyed)
                {
                    invokes.Remove(call);
                }
                else if (call.frame < Time.frameCount && Time.now >= call.due)
                {
                    invokes.Remove(call);
                    Messages.Callback(call.target, call.method);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            PendingDestroy p = new PendingDestroy();
            p.target = obj;
            p.due = Time.now + delay;
            destroys.Add(p);
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<PendingDestroy> due = destroys.FindAll(p => p.due <= Time.now || p.target.destroyed);
                if (due.Count == 0)
                {
                    return;
                }
                foreach (PendingDestroy p in due)
                {
                    destroys.Remove(p);
                    DestroyNow(p.target);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                Transform t = go.transform;
                if ((object)t.parentRef != null)
                {
                    t.parentRef.children.Remove(t);
                }
                MarkDestroyed(go);
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform of " + c.name + " is not allowed; destroy the GameObject instead.");
                    return;
                }
                if ((object)c.gameObjectRef != null)
                {
                    c.gameObjectRef.components.Remove(c);
                }
                // A destroyed component is dropped at once with no OnDisable or OnDestroy message,
                // both of which Unity sends to a destroyed MonoBehaviour.
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                {
                    mb.live = false;
                    StopCoroutines(mb);
                }
                return;
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Objects are marked destroyed children first with no OnDisable or OnDestroy calls on
        /// their scripts, where Unity sends both messages to each active script under the destroyed
        /// object.
        /// </summary>
        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObjectRef);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                {
                    mb.live = false;
                    StopCoroutines(mb);
                }
            }
            go.destroyed = true;
            objects.Remove(go);
        }
    }

    // What StartCoroutine returns: one routine and what it waits for.
    public sealed class Coroutine
    {
        internal enum Wait
        {
            NextFrame,
            FixedUpdate,
            EndOfFrame
        }

        internal MonoBehaviour script;
        internal IEnumerator routine;
        internal Wait wait;
        internal int frame;
        internal double dueTime;
        internal bool done;

        internal Coroutine()
        {
        }
    }

    // Resumes once this many seconds of game time have passed.
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // timeScale is always 1 here, so this resumes as WaitForSeconds does.
    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    // Resumes after the next physics step.
    public sealed class WaitForFixedUpdate
    {
    }

    // Resumes at the end of the frame (after LateUpdate and OnGUI).
    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        internal static double now;
        internal static float frameDelta;
        internal static int frameCount;

        internal static void Reset()
        {
            now = 0;
            frameDelta = 0f;
            frameCount = 0;
        }

        // Seconds of this frame; the step length inside FixedUpdate.
        public static float deltaTime
        {
            get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta; }
        }

        public static float fixedDeltaTime
        {
            // Fixed at 0.02 with no setter, unlike Unity, where fixedDeltaTime can be changed at
            // run time.
            get { return 0.02f; }
        }

        // Nothing sets it, so game time runs as fast as real time.
        public static float timeScale
        {
            get { return 1f; }
        }

        // Game time since the start: the sum of the frame lengths.
        public static float time
        {
            get { return (float)now; }
        }

        // The same clock as time, since timeScale is always 1.
        public static float realtimeSinceStartup
        {
            get { return (float)now; }
        }
    }

    public static class Application
    {
        static string dataPath;

        internal static void Reset()
        {
            loadedLevelName = "";
            openedUrls.Clear();
            quitRequested = false;
        }

        // The host may point it at any folder; by default a folder under the temp folder.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        // No web build here, so no licence check is passed.
        public static string absoluteURL
        {
            get { return ""; }
        }

        public static string loadedLevelName { get; internal set; } = "";

        // Records of OpenURL and Quit (no browser, nothing quits).
        public static List<string> openedUrls { get; } = new List<string>();

        public static bool quitRequested { get; internal set; }

        // Removes the scene's objects (except those kept by DontDestroyOnLoad), runs the level's
        // builder, then calls OnLevelWasLoaded(index).
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }

        // Editor gizmos: nothing to draw here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    // Values are kept in PlayerPrefs.json under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        internal static void ClearCache()
        {
            values = null;
            loadedFrom = null;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Every SetString rewrites the whole file at once, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or the application quits.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }
    }

    // Unity's JSON: the public fields (not properties, not DateTime) of the object.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = MakeOptions();

        static JsonSerializerOptions MakeOptions()
        {
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(PublicFieldsOnly);
            JsonSerializerOptions o = new JsonSerializerOptions();
            o.IncludeFields = true;
            o.NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals;
            o.TypeInfoResolver = resolver;
            return o;
        }

        static void PublicFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo p = info.Properties[i];
                FieldInfo f = p.AttributeProvider as FieldInfo;
                // Only public instance fields survive, so a private field marked with
                // SerializeField is left out here, though Unity's JsonUtility writes such fields.
                if (f == null || !f.IsPublic || f.IsStatic || f.IsInitOnly || p.PropertyType == typeof(DateTime)
                    || f.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        // null or "" gives null.
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;
    }
}
