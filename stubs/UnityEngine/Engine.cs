// Stand-in for the Unity engine's player loop (the Unity engine can't be had here), plus the small driver that the start
// (example/) and the tests use and that Unity's own surface doesn't have: scenes by build order with a builder each,
// prefabs registered as resources, stepping frames, key presses, touches, IMGUI button presses and typing, a reset between
// tests, and the record of what a run did (exceptions thrown in callbacks, addresses opened, clips played; logs go to Output).
// A frame: Start for new components, Update, coroutines, LateUpdate, OnGUI, then deferred destroys and a pending scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame moves the clock on by exactly this much, whatever the frame costs; in Unity a
        /// frame's time is however long it really took.
        /// </summary>
        public const float kFrameTime = 1f / 60f;

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static int sSuspend;
        internal static double sTime;
        internal static int sFrameCount;
        internal static int sLoadedLevel = -1;
        internal static string sLoadedLevelName = string.Empty;

        static readonly List<KeyValuePair<string, Action>> sScenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Object> sPrefabs = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<Object, double>> sDestroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo[]> sMethodCache = new Dictionary<string, MethodInfo[]>();
        static string sPendingLevel;

        static HashSet<string> sKeysNext = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal static HashSet<string> sKeysDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static List<Touch> sTouchesNext = new List<Touch>();
        internal static List<Touch> sTouches = new List<Touch>();
        static bool sMouseNext;
        internal static bool sMouseDown;
        internal static Vector3 sMousePosition;

        static string sButtonNext;
        internal static string sButtonThisFrame;
        static string sTextNext;
        internal static string sTextThisFrame;
        internal static List<string> sGUIDrawing = new List<string>();

        /// <summary>Where logs, opened addresses and exceptions are printed (nothing when null).</summary>
        public static Action<string> Output;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> OpenedURLs = new List<string>();
        public static readonly List<string> PlayedClips = new List<string>();
        /// <summary>The IMGUI buttons, labels and fields drawn in the last frame.</summary>
        public static List<string> GUIControls = new List<string>();
        public static bool QuitRequested;

        public static string PrefsPath = Environment.GetEnvironmentVariable("BLOCKLEGENDS_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".blocklegends", "PlayerPrefs.json");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static int ExceptionCount
        {
            get { return Exceptions.Count; }
        }

        public static IList<string> SceneNames
        {
            get { return sScenes.ConvertAll(s => s.Key); }
        }

        /// <summary>The objects of the scene (and the ones kept across scenes), in creation order.</summary>
        public static GameObject[] Objects
        {
            get { return sObjects.ToArray(); }
        }

        // ---- driver ----

        public static void AddScene(string name, Action build)
        {
            sScenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Loads a scene now, as Application.LoadLevel does at the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            sPendingLevel = null;
            LoadLevelNow(name);
        }

        /// <summary>A GameObject outside the scene: a prefab to instantiate (no lifecycle, not found by Find).</summary>
        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            SetAsset(go, true);
            return go;
        }

        /// <summary>Makes the prefab loadable with Resources.Load(name).</summary>
        public static void RegisterPrefab(string name, GameObject prefab)
        {
            SetAsset(prefab, true);
            sPrefabs[name] = prefab;
        }

        internal static Object RegisteredPrefab(string name)
        {
            Object prefab;
            return sPrefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        public static void PressKey(string key)
        {
            sKeysNext.Add(key);
        }

        public static void Touch(Vector2 position)
        {
            Touch touch = new Touch();
            touch.position = position;
            // This touch exists only in the next frame, and only in phase Began; a touch in Unity
            // stays down across frames and goes through Moved, Stationary and Ended.
            touch.phase = TouchPhase.Began;
            sTouchesNext.Add(touch);
        }

        public static void MouseDown(Vector2 position)
        {
            sMouseNext = true;
            sMousePosition = position;
        }

        /// <summary>The IMGUI button of this label returns true in the next frame.</summary>
        public static void PressButton(string label)
        {
            sButtonNext = label;
        }

        /// <summary>The next IMGUI text field drawn returns this text.</summary>
        public static void TypeText(string text)
        {
            sTextNext = text;
        }

        public static void Wait(float seconds)
        {
            Step(Mathf.CeilToInt(seconds / kFrameTime - 0.001f));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Forgets every object, scene, prefab, pending input and record: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                MarkDestroyed(go);
            }
            foreach (Object prefab in sPrefabs.Values)
            {
                MarkDestroyed(prefab as GameObject);
            }
            sObjects.Clear();
            sScenes.Clear();
            sPrefabs.Clear();
            sDestroyQueue.Clear();
            sCoroutines.Clear();
            sPendingLevel = null;
            sSuspend = 0;
            sTime = 0;
            sFrameCount = 0;
            sLoadedLevel = -1;
            sLoadedLevelName = string.Empty;
            sKeysNext.Clear();
            sKeysDown.Clear();
            sTouchesNext.Clear();
            sTouches.Clear();
            sMouseNext = sMouseDown = false;
            sButtonNext = sButtonThisFrame = sTextNext = sTextThisFrame = null;
            GUIControls = new List<string>();
            Exceptions.Clear();
            OpenedURLs.Clear();
            PlayedClips.Clear();
            QuitRequested = false;
            Resources.ClearCache();
            Screen.ResetDisplay();
            Application.targetFrameRate = -1;
        }

        static void MarkDestroyed(GameObject go)
        {
            if (ReferenceEquals(go, null))
            {
                return;
            }
            foreach (Transform child in go.transform.mChildren)
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component c in go.mComponents)
            {
                c.mDestroyed = true;
            }
            go.mDestroyed = true;
        }

        // ---- the frame ----

        static void Frame()
        {
            sTime += kFrameTime;
            sFrameCount++;
            sKeysDown = sKeysNext;
            sKeysNext = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            sTouches = sTouchesNext;
            sTouchesNext = new List<Touch>();
            sMouseDown = sMouseNext;
            sMouseNext = false;
            sButtonThisFrame = sButtonNext;
            sButtonNext = null;
            sTextThisFrame = sTextNext;
            sTextNext = null;

            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> toStart = new List<MonoBehaviour>();
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.mEnableCalled && !b.mStarted)
                    {
                        toStart.Add(b);
                    }
                }
                if (toStart.Count == 0)
                {
                    break;
                }
                foreach (MonoBehaviour b in toStart)
                {
                    if (!b.mDestroyed && b.mEnableCalled && !b.mStarted)
                    {
                        b.mStarted = true;
                        Call(b, "Start");
                    }
                }
            }
            // The frame runs no FixedUpdate and no physics step, unlike Unity's loop.
            CallOnRunning("Update");
            RunCoroutines();
            CallOnRunning("LateUpdate");
            sGUIDrawing = new List<string>();
            // OnGUI runs once a frame here; Unity may call it several times a frame, once for each
            // GUI event such as layout and repaint.
            CallOnRunning("OnGUI");
            GUIControls = sGUIDrawing;
            ProcessDestroyQueue();
            if (sPendingLevel != null)
            {
                string level = sPendingLevel;
                sPendingLevel = null;
                LoadLevelNow(level);
            }
        }

        /// <summary>
        /// Scripts run in the order of the object list and then in component order; Unity promises
        /// no such order unless a script execution order is set.
        /// </summary>
        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.mComponents.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.mDestroyed)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static void CallOnRunning(string method)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.mDestroyed && b.mStarted && b.mEnableCalled && b.gameObject.activeInHierarchy)
                {
                    Call(b, method);
                }
            }
        }

        // ---- lifecycle ----

        internal static void Refresh(GameObject go)
        {
            if (sSuspend > 0 || go.mDestroyed)
            {
                return;
            }
            List<Component> components = new List<Component>();
            CollectComponents(go, components);
            foreach (Component c in components)
            {
                RefreshComponent(c);
            }
        }

        static void CollectComponents(GameObject go, List<Component> into)
        {
            into.AddRange(go.mComponents);
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                CollectComponents(child.gameObject, into);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (sSuspend > 0 || b == null || b.mDestroyed)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.mAwoken)
            {
                b.mAwoken = true;
                Call(b, "Awake");
            }
            active = b.gameObject.activeInHierarchy;
            bool enable = active && b.enabled && !b.mDestroyed;
            if (enable && !b.mEnableCalled)
            {
                b.mEnableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!enable && b.mEnableCalled)
            {
                b.mEnableCalled = false;
                Call(b, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(b);
            }
        }

        internal static void SetAsset(GameObject go, bool isAsset)
        {
            go.mIsAsset = isAsset;
            if (isAsset)
            {
                sObjects.Remove(go);
            }
            else if (!sObjects.Contains(go) && !go.mDestroyed)
            {
                sObjects.Add(go);
            }
            foreach (Transform child in go.transform.mChildren)
            {
                SetAsset(child.gameObject, isAsset);
            }
        }

        // ---- destroying ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            sDestroyQueue.Add(new KeyValuePair<Object, double>(obj, delay <= 0f ? double.MinValue : sTime + delay));
        }

        static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, double>> due = sDestroyQueue.FindAll(e => e.Value <= sTime + 1e-6);
            sDestroyQueue.RemoveAll(e => e.Value <= sTime + 1e-6);
            foreach (KeyValuePair<Object, double> entry in due)
            {
                DestroyNow(entry.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<Component> components = new List<Component>();
                CollectComponents(go, components);
                foreach (Component c in components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.mEnableCalled)
                    {
                        b.mEnableCalled = false;
                        Call(b, "OnDisable");
                    }
                }
                foreach (Component c in components)
                {
                    if (c is MonoBehaviour && c.mAwoken && !c.mDestroyed)
                    {
                        Call(c, "OnDestroy");
                    }
                }
                if (go.transform.mParent != null)
                {
                    go.transform.mParent.mChildren.Remove(go.transform);
                    go.transform.mParent = null;
                }
                RemoveHierarchy(go);
            }
            else if (component != null && !(component is Transform))
            {
                MonoBehaviour b = component as MonoBehaviour;
                if (b != null && b.mEnableCalled)
                {
                    b.mEnableCalled = false;
                    Call(b, "OnDisable");
                }
                if (b != null && b.mAwoken)
                {
                    Call(b, "OnDestroy");
                }
                component.mDestroyed = true;
                component.gameObject.mComponents.Remove(component);
                if (b != null)
                {
                    StopCoroutines(b);
                }
            }
            else if (component == null)
            {
                obj.mDestroyed = true;
            }
        }

        static void RemoveHierarchy(GameObject go)
        {
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                RemoveHierarchy(child.gameObject);
            }
            foreach (Component c in go.mComponents)
            {
                c.mDestroyed = true;
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            go.mDestroyed = true;
            sObjects.Remove(go);
        }

        // ---- scenes ----

        internal static void RequestLevel(string name)
        {
            sPendingLevel = name;
        }

        static void LoadLevelNow(string name)
        {
            int index = sScenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.LogError("Level '" + name + "' is not in the build order");
                return;
            }
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && go.transform.mParent == null && !go.mDontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            sDestroyQueue.RemoveAll(e => e.Key == null);
            sLoadedLevel = index;
            sLoadedLevelName = name;
            sSuspend++;
            try
            {
                sScenes[index].Value();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                sSuspend--;
            }
            foreach (GameObject go in sObjects.ToArray())
            {
                if (go.transform.mParent == null)
                {
                    Refresh(go);
                }
            }
            SendToAll("OnLevelWasLoaded", index);
        }

        internal static void SendToAll(string method, object value)
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.mComponents.ToArray())
                {
                    if (!c.mDestroyed)
                    {
                        InvokeMessage(c, method, value);
                    }
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.mOwner = owner;
            co.mStack.Push(routine);
            sCoroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in sCoroutines.FindAll(c => c.mOwner == (object)owner))
            {
                co.mDone = true;
            }
            sCoroutines.RemoveAll(c => c.mOwner == (object)owner);
        }

        static void Advance(Coroutine co)
        {
            while (co.mStack.Count > 0)
            {
                IEnumerator top = co.mStack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.mStack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.mStack.Pop();
                    continue;
                }
                object current = top.Current;
                co.mResumeFrame = sFrameCount + 1;
                co.mResumeTime = sTime;
                if (current is WaitForSeconds)
                {
                    co.mResumeTime = sTime + ((WaitForSeconds)current).mSeconds;
                    return;
                }
                if (current is IEnumerator)
                {
                    co.mStack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine)
                {
                    co.mWaitFor = (Coroutine)current;
                }
                return;
            }
            co.mDone = true;
            sCoroutines.Remove(co);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in sCoroutines.ToArray())
            {
                if (co.mDone || co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (co.mWaitFor != null && !co.mWaitFor.mDone)
                {
                    continue;
                }
                co.mWaitFor = null;
                if (sFrameCount >= co.mResumeFrame && sTime + 1e-6 >= co.mResumeTime)
                {
                    Advance(co);
                }
            }
        }

        // ---- calling scripts ----

        static MethodInfo[] MethodsNamed(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (sMethodCache.TryGetValue(key, out found))
            {
                return found;
            }
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract
                        && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition() && SameParameters(o, m)))
                    {
                        list.Add(m);
                    }
                }
            }
            found = list.ToArray();
            sMethodCache[key] = found;
            return found;
        }

        static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters();
            ParameterInfo[] pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        static void Call(Component c, string method)
        {
            foreach (MethodInfo m in MethodsNamed(c.GetType(), method))
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(c, m, null);
                    return;
                }
            }
        }

        // Unity's SendMessage: the most derived method of that name; a value goes to a parameter that takes it, and a method
        // without parameters is called whatever is sent.
        internal static bool InvokeMessage(Component c, string method, object value)
        {
            MethodInfo[] methods = MethodsNamed(c.GetType(), method);
            if (methods.Length == 0)
            {
                return false;
            }
            MethodInfo parameterless = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    if (parameterless == null)
                    {
                        parameterless = m;
                    }
                }
                else if (value != null && ps[0].ParameterType.IsInstanceOfType(value))
                {
                    Invoke(c, m, new object[] { value });
                    return true;
                }
            }
            if (parameterless != null)
            {
                Invoke(c, parameterless, null);
                return true;
            }
            ParameterInfo p = methods[0].GetParameters()[0];
            if (value == null)
            {
                Invoke(c, methods[0], new object[] { p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null) });
                return true;
            }
            try
            {
                Invoke(c, methods[0], new object[] { Convert.ChangeType(value, p.ParameterType) });
            }
            catch (Exception)
            {
                Debug.LogError("SendMessage " + method + ": " + value.GetType().Name + " can't be passed as " + p.ParameterType.Name);
            }
            return true;
        }

        static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator && c is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
        }

        // Unity logs what a callback throws and goes on.
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            if (Output != null)
            {
                Output("Exception: " + e);
            }
        }

        internal static void Log(string line)
        {
            if (Output != null)
            {
                Output(line);
            }
        }
    }
}
