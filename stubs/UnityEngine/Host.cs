// Stand-in for Unity's engine: the player loop (frames, messages, keys, pause, restart), driven by the Player and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static bool QuitRequested;
        public static Action OnRestart;

        /// <summary>
        /// Each frame runs Start for newly enabled behaviours, then Update, then one step of each
        /// coroutine; unlike Unity, it has no Awake, OnEnable, LateUpdate or FixedUpdate.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            keysUp = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            MonoBehaviour[] live = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in live.Where(b => b && b.enabled && !b.started))
            {
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour b in live.Where(b => b && b.enabled && b.started))
            {
                Send(b, "Update");
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Step();
            }
            keysUp.Clear();
        }

        public static void PressKey(KeyCode k) => pendingKeys.Add(k);

        public static void Pause(bool paused)
        {
            objects.SelectMany(o => o.components).ToList().ForEach(c => Send(c, "OnApplicationPause", paused));
        }

        public static void Restart()
        {
            DestroyAll();
            OnRestart?.Invoke();
        }

        public static void Reset()
        {
            DestroyAll();
            QuitRequested = false;
        }

        static void DestroyAll()
        {
            objects.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            pendingKeys.Clear();
            keysUp.Clear();
        }

        // Calls the message method of that name and argument types (public or not, on the type or a base) if the live component has one.
        internal static object Send(Component c, string message, params object[] args)
        {
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Array.ConvertAll(args, a => a.GetType()), null);
                }
                methods[(c.GetType(), message)] = m;
            }
            try
            {
                return m == null || c.destroyed ? null : m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }
    }
}
