// Stand-in for Unity's player: scene build list, player loop (Start, mouse events, Update, coroutines, tweens, LateUpdate, triggers, destroys, scene loads), host input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        public static int ScreenWidth = 1280, ScreenHeight = 720;

        static string s_DataFolder;
        public static string DataFolder
        {
            get => s_DataFolder ??= Environment.GetEnvironmentVariable("KOSTKA_DATA") is string env && env.Length > 0
                ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "kostka");
            set => s_DataFolder = value;
        }

        public static bool QuitRequested { get; internal set; }
        public static Vector3 MousePosition;
        public static bool MouseButton;
        public static void PressKey(KeyCode key) => s_PendingKeys.Add(key);

        internal static Action<float> TweenUpdate;
        internal static Action OnReset;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
        internal static int s_ActiveScene = -1, s_PendingScene = -1, s_DeferAwake, s_FrameCount;
        internal static double s_Time, s_LevelLoadTime;
        static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static bool s_LastButton;
        static GameObject s_MouseTarget;

        public static void RegisterScene(string name, Action build) => s_Scenes.Add((name, build));

        public static GameObject MakeAsset(GameObject go)
        {
            bool was = go.Running;
            if (go.transform.m_Parent != null) { go.transform.m_Parent.m_Children.Remove(go.transform); go.transform.m_Parent = null; }
            go.m_Asset = true;
            if (was) RunningChanged(go, false);
            return go;
        }

        public static void Reset()
        {
            foreach (GameObject g in s_Objects)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) mb.StopAllCoroutines(); }
            }
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear(); s_Scenes.Clear();
            s_ActiveScene = s_PendingScene = -1; s_DeferAwake = 0; s_FrameCount = 0;
            s_Time = s_LevelLoadTime = 0;
            Time.timeScale = 1f;
            MousePosition = Vector3.zero; MouseButton = s_LastButton = false; s_MouseTarget = null;
            s_PendingKeys.Clear(); Input.Clear();
            QuitRequested = false; Application.targetFrameRate = -1;
            OnReset?.Invoke();
        }

        public static void LoadScene(int index)
        {
            if (index < 0 || index >= s_Scenes.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (GameObject g in s_Objects.ToArray())
                if (!g.m_Destroyed && g.transform.m_Parent == null && !g.m_DontDestroy && !g.m_Asset) DestroyNow(g);
            s_ActiveScene = index;
            s_LevelLoadTime = s_Time;
            int first = s_Behaviours.Count;
            s_DeferAwake++;
            try { s_Scenes[index].build?.Invoke(); }
            catch (Exception e) { LogException(e); }
            finally { s_DeferAwake--; }
            for (int i = first; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (!b.m_Destroyed && b.m_GameObject.Running) Wake(b);
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            s_FrameCount++;
            s_Time += Time.deltaTime;

            Input.SetFrame(MousePosition, MouseButton, MouseButton && !s_LastButton, !MouseButton && s_LastButton, s_PendingKeys);
            s_LastButton = MouseButton;
            s_PendingKeys = new HashSet<KeyCode>();

            for (int i = 0; i < s_Behaviours.Count; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (b.m_Started || !b.m_Awoken || !b.m_Enabled || b.m_Destroyed || !b.m_GameObject.Running) continue;
                b.m_Started = true;
                if (Call(b, Message(b, "Start"), null) is IEnumerator routine) b.StartCoroutine(routine);
            }

            MouseEvents();
            // Only Update and LateUpdate passes run here; Unity also calls FixedUpdate on its own
            // fixed time step, zero or more times per frame.
            Pass("Update");

            for (int i = 0, n = s_Coroutines.Count; i < n; i++)
                if (s_Coroutines[i].ReadyInFrame) s_Coroutines[i].Advance();

            try { TweenUpdate?.Invoke(Time.deltaTime); } catch (Exception e) { LogException(e); }
            Pass("LateUpdate");
            // Trigger messages go out after LateUpdate here, whereas Unity sends OnTrigger
            // messages in its physics step, before Update.
            try { Physics.UpdateTriggers(); } catch (Exception e) { LogException(e); }

            List<Coroutine> endOfFrame = s_Coroutines.FindAll(c => !c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame);
            foreach (Coroutine c in endOfFrame) if (!c.m_Done && c.m_Wait == Coroutine.Wait.EndOfFrame) c.Advance();

            while (s_PendingDestroy.Count > 0)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }

            if (s_PendingScene >= 0) { int index = s_PendingScene; s_PendingScene = -1; LoadScene(index); }

            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void Pass(string message)
        {
            for (int i = 0, n = s_Behaviours.Count; i < n; i++)
            {
                MonoBehaviour b = s_Behaviours[i];
                if (!b.m_Started || !b.m_Enabled || b.m_Destroyed || !b.m_GameObject.Running) continue;
                MethodInfo m = Message(b, message);
                if (m != null) Call(b, m, null);
            }
        }

        /// <summary>
        /// Only OnMouseDown and OnMouseUp are sent; Unity also sends OnMouseEnter, OnMouseOver,
        /// OnMouseExit, OnMouseDrag and OnMouseUpAsButton.
        /// </summary>
        static void MouseEvents()
        {
            if (Input.GetMouseButtonUp(0) && s_MouseTarget != null)
            {
                GameObject target = s_MouseTarget;
                s_MouseTarget = null;
                if (target.Running) target.SendMessageToBehaviours("OnMouseUp", null, true);
            }
            if (!Input.GetMouseButtonDown(0)) return;
            s_MouseTarget = null;
            try
            {
                Camera cam = Camera.main;
                if (cam == null) return;
                RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
                if (hits.Length == 0) return;
                RaycastHit nearest = hits[0];
                foreach (RaycastHit h in hits) if (h.distance < nearest.distance) nearest = h;
                s_MouseTarget = nearest.collider.gameObject;
            }
            catch (Exception e) { LogException(e); return; }
            s_MouseTarget.SendMessageToBehaviours("OnMouseDown", null, true);
        }

        // ---- lifecycle ----

        internal static void Wake(MonoBehaviour b)
        {
            if (s_DeferAwake > 0 || b.m_Awoken) return;
            b.m_Awoken = true;
            Call(b, Message(b, "Awake"), null);
        }

        // go (and its active descendants) became running (nowRunning) or stopped running
        internal static void RunningChanged(GameObject go, bool nowRunning)
        {
            List<GameObject> list = new List<GameObject>();
            Gather(go, list, true);
            foreach (GameObject g in list)
            {
                if (g.Running != nowRunning) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                    // Activation only runs a pending Awake and deactivation only stops coroutines;
                    // Unity also calls OnEnable and OnDisable on these changes.
                    if (nowRunning) Wake(b);
                    else b.StopAllCoroutines();
                }
            }
        }

        static void Gather(GameObject go, List<GameObject> list, bool activeOnly)
        {
            list.Add(go);
            foreach (Transform t in go.transform.m_Children)
                if (!activeOnly || t.gameObject.m_ActiveSelf) Gather(t.gameObject, list, activeOnly);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.m_Dying) return;
                List<GameObject> list = new List<GameObject>();
                Gather(go, list, false);
                foreach (GameObject g in list) g.m_Dying = true;
                foreach (GameObject g in list)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour b) EndBehaviour(b);
                Transform t = go.transform;
                t.m_Parent?.m_Children.Remove(t);
                t.m_Parent = null;
                foreach (GameObject g in list)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component comp)
            {
                if (comp is MonoBehaviour b) EndBehaviour(b);
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (b.m_Awoken) Call(b, Message(b, "OnDestroy"), null);
        }

        // live objects (GameObjects and components) of loaded scenes assignable to type, in creation order
        internal static IEnumerable<object> LiveObjects(Type type)
        {
            for (int i = 0; i < s_Objects.Count; i++)
            {
                GameObject g = s_Objects[i];
                if (!g.Running) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                for (int j = 0; j < g.m_Components.Count; j++)
                {
                    Component c = g.m_Components[j];
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo[]> s_Messages = new Dictionary<(Type, string), MethodInfo[]>();

        // a method named name with 0 parameters, or 1 parameter that accepts arg; most derived first
        internal static MethodInfo FindMessage(Type type, string name, object arg)
        {
            if (!s_Messages.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
                s_Messages[(type, name)] = found = list.ToArray();
            }
            MethodInfo none = null;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (arg == null) return m; none ??= m; }
                else if (arg != null ? ps[0].ParameterType.IsInstanceOfType(arg) : !ps[0].ParameterType.IsValueType) { if (arg != null) return m; none ??= m; }
            }
            return none;
        }

        // parameterless message (Awake, Start, Update...)
        static MethodInfo Message(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMessage(b.GetType(), name, null);
            return m != null && m.GetParameters().Length == 0 ? m : null;
        }

        internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string line = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + (line.Length > 0 ? " " + line : ""));
        }
    }
}
