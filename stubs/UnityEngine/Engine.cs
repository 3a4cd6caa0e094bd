// Stand-in for the Unity engine: the host's side of the player (frame loop, scripts' magic methods, scenes, resources, keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> OnLog;
        public static Action<Exception> OnException;
        public static Action<string> OnOpenURL;
        public static Action OnQuit;
        public static Action<string> OnSceneLoaded;
        public static string PlayerPrefsPath;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        internal static string sceneName = "", pendingScene;
        internal static double time;
        internal static int frame;
        static bool building;

        /// <summary>
        /// Only these seven messages are ever sent; Unity also sends LateUpdate, OnDestroy and
        /// others, which never run here.
        /// </summary>
        const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, OnDisable = 5, OnApplicationQuit = 6;
        static readonly string[] magicNames = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "OnDisable", "OnApplicationQuit" };
        static readonly Dictionary<Type, MethodInfo[]> magic = new Dictionary<Type, MethodInfo[]>();

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static List<GameObject> Roots()
        {
            return all.FindAll(g => !g.dead && g.tr.par == null);
        }

        public static void Step()
        {
            frame++;
            time += Time.deltaTime;
            keys = pressed;
            pressed = new HashSet<KeyCode>();
            for (int i = 0; i < all.Count; i++)
                for (int j = 0; j < all[i].comps.Count; j++) Sync(all[i].comps[j]);
            var live = new List<Component>();
            foreach (GameObject g in all)
                foreach (Component c in g.comps)
                {
                    MethodInfo[] m = Magic(c.GetType());
                    if (m[Start] != null || m[FixedUpdate] != null || m[Update] != null) live.Add(c);
                }
            foreach (Component c in live)
                if (c.on && !c.started && !c.dead)
                {
                    c.started = true;
                    Call(c, Start);
                }
            // FixedUpdate runs exactly once per Step, just before Update; Unity runs it on a fixed
            // timestep, zero or more times a frame.
            foreach (int phase in new[] { FixedUpdate, Update })
                foreach (Component c in live)
                    if (c.on && c.started && !c.dead) Call(c, phase);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.frame == frame) continue;
                if (co.owner.dead || !co.owner.go.activeInHierarchy) Finish(co);
                else if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
            Object[] dying = destroys.ToArray();
            destroys.Clear();
            foreach (Object o in dying) Kill(o);
            all.RemoveAll(g => g.dead);
            if (pendingScene != null) LoadPending();
        }

        public static void Reset()
        {
            foreach (GameObject g in all)
            {
                g.dead = true;
                foreach (Component c in g.comps) c.dead = true;
            }
            all.Clear();
            destroys.Clear();
            coroutines.Clear();
            keys.Clear();
            pressed.Clear();
            pendingScene = null;
            sceneName = "";
            time = 0;
            frame = 0;
            building = false;
            Resources.placeholders.Clear();
            PlayerPrefs.Clear();
        }

        static void LoadPending()
        {
            string n = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(n, out Action build))
            {
                Debug.Log("Scene '" + n + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject g in Roots())
                if (!g.keep) Kill(g);
            all.RemoveAll(g => g.dead);
            sceneName = n;
            building = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject g in Roots()) Sync(g);
            OnSceneLoaded?.Invoke(n);
        }

        /// <summary>
        /// Sends OnApplicationQuit to enabled components and calls the host hook, but nothing is
        /// torn down and no OnDisable follows, unlike Unity on exit.
        /// </summary>
        internal static void Quit()
        {
            foreach (GameObject g in all.ToArray())
                foreach (Component c in g.comps.ToArray())
                    if (c.on) Call(c, OnApplicationQuit);
            OnQuit?.Invoke();
        }

        internal static void Sync(GameObject g)
        {
            if (building || g.dead) return;
            foreach (Component c in g.comps.ToArray()) Sync(c);
            foreach (Transform k in g.tr.kids.ToArray()) Sync(k.go);
        }

        internal static void Sync(Component c)
        {
            if (building || c.dead || c is Transform) return;
            GameObject g = c.go;
            if (!g.activeInHierarchy)
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.on)
                {
                    c.on = false;
                    Call(c, OnDisable);
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, Awake);
            }
            bool want = g.activeInHierarchy && !c.dead && (!(c is Behaviour b) || b.en);
            if (want && !c.on)
            {
                c.on = true;
                Call(c, OnEnable);
            }
            else if (!want && c.on)
            {
                c.on = false;
                Call(c, OnDisable);
                if (!g.activeInHierarchy && c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                foreach (Transform k in g.tr.kids.ToArray()) Kill(k.go);
                foreach (Component c in g.comps.ToArray()) Kill(c);
                g.tr.par?.kids.Remove(g.tr);
                g.dead = true;
                g.tr.dead = true;
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored; Unity also refuses it but logs an
                // error.
                if (c is Transform) return;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.on)
                {
                    c.on = false;
                    Call(c, OnDisable);
                }
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else o.dead = true;
        }

        static MethodInfo[] Magic(Type type)
        {
            if (magic.TryGetValue(type, out MethodInfo[] m)) return m;
            m = new MethodInfo[magicNames.Length];
            for (int i = 0; i < m.Length; i++)
                for (Type t = type; t != null && t != typeof(Object) && m[i] == null; t = t.BaseType)
                    m[i] = t.GetMethod(magicNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            magic[type] = m;
            return m;
        }

        static void Call(Component c, int which)
        {
            MethodInfo m = Magic(c.GetType())[which];
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
                // Any magic method that returns IEnumerator becomes a coroutine here, while Unity
                // allows this for Start but not for Awake or Update.
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static bool Ready(Coroutine co)
        {
            object w = co.wait;
            if (w is WaitForSeconds) return time + 1e-5 >= co.until;
            if (w is WWW www) return www.isDone;
            if (w is Coroutine sub) return sub.done;
            return true;
        }

        internal static void Advance(Coroutine co)
        {
            co.frame = frame;
            try
            {
                if (!co.it.MoveNext())
                {
                    Finish(co);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            object y = co.it.Current;
            co.wait = y;
            if (y is WaitForSeconds ws) co.until = time + ws.seconds;
            else if (y is IEnumerator nested) co.wait = co.owner.StartCoroutine(nested);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.cos.Remove(co);
        }
    }
}
