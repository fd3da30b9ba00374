// Stand-in for the Unity engine: the frame loop that Unity runs, with its messages, Invoke, Destroy
// and level loading. Engine is the stand-in's own entry point; Unity has no such class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Unscaled seconds a frame.
        /// </summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>
        /// What builds each level, by name.
        /// </summary>
        public static readonly Dictionary<string, Action> Levels = new Dictionary<string, Action>();

        internal static readonly List<GameObject> sObjects = new List<GameObject>();

        private static readonly List<(MonoBehaviour, string, float)> sInvokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object, float)> sDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        private static string sPendingLevel;
        private static float sFixedTime;

        public static void Frame()
        {
            Time.beginFrame();

            // Every behaviour starts before any Update.
            foreach (MonoBehaviour behaviour in running(false)) {
                behaviour.mStarted = true;
                send(behaviour, "Start", null);
            }

            sFixedTime += Time.deltaTime;
            while (sFixedTime >= Time.fixedDeltaTime - 1e-5f) {
                sFixedTime -= Time.fixedDeltaTime;
                broadcast("FixedUpdate");
                Physics.step(Time.fixedDeltaTime);
            }

            broadcast("Update");

            foreach ((MonoBehaviour, string, float) call in sInvokes.ToArray()) {
                if (call.Item3 <= Time.time) {
                    sInvokes.Remove(call);
                    if (call.Item1) {
                        send(call.Item1, call.Item2, null);
                    }
                }
            }

            broadcast("LateUpdate");

            foreach ((Object, float) pending in sDestroys.ToArray()) {
                if (pending.Item2 <= Time.time + 1e-5f) {
                    sDestroys.Remove(pending);
                    destroyNow(pending.Item1);
                }
            }

            // The requested level is cleared and rebuilt at the end of this same frame, whereas
            // Unity's asynchronous load completes over later frames.
            if (sPendingLevel != null) {
                string level = sPendingLevel;
                Clear();
                Levels[level]();
            }
        }

        /// <summary>
        /// Destroys every object at once, with whatever was waiting on them.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject go in sObjects.ToArray()) {
                destroyNow(go);
            }
            sInvokes.Clear();
            sDestroys.Clear();
            sPendingLevel = null;
        }

        internal static void loadLevel(string aName)
        {
            sPendingLevel = aName;
        }

        internal static void invoke(MonoBehaviour aTarget, string aName, float aDelay)
        {
            sInvokes.Add((aTarget, aName, Time.time + aDelay));
        }

        internal static void destroyLater(Object aObject, float aDelay)
        {
            sDestroys.Add((aObject, Time.time + aDelay));
        }

        /// <summary>
        /// Sends no OnDestroy message, unlike Unity, which calls OnDestroy on destroyed behaviours.
        /// </summary>
        private static void destroyNow(Object aObject)
        {
            if (!aObject) {
                return;
            }
            if (aObject is GameObject go) {
                foreach (Transform child in go.transform.mChildren.ToArray()) {
                    destroyNow(child.gameObject);
                }
                foreach (Component component in go.mComponents) {
                    component.mDestroyed = true;
                }
                go.transform.SetParent(null, false);
                sObjects.Remove(go);
            }
            else if (aObject is Component component) {
                component.gameObject.mComponents.Remove(component);
            }
            aObject.mDestroyed = true;
        }

        /// <summary>
        /// The enabled behaviours of active objects that have, or have not yet, started.
        /// </summary>
        private static List<MonoBehaviour> running(bool aStarted)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in sObjects.ToArray()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                foreach (Component component in go.mComponents) {
                    if (component is MonoBehaviour behaviour && behaviour.mEnabled && behaviour.mStarted == aStarted) {
                        found.Add(behaviour);
                    }
                }
            }
            return found;
        }

        private static void broadcast(string aName)
        {
            foreach (MonoBehaviour behaviour in running(true)) {
                if (behaviour && behaviour.mEnabled && behaviour.gameObject.activeInHierarchy) {
                    send(behaviour, aName, null);
                }
            }
        }

        /// <summary>
        /// Calls a message found by name on the class or a base class, at any access level, with 0
        /// or 1 parameter. A missing receiver is no error; an exception is logged and play goes on.
        /// </summary>
        internal static void send(Component aTarget, string aName, object aArg)
        {
            if (!(aTarget is MonoBehaviour)) {
                return;
            }
            Type type = aTarget.GetType();
            if (!sMessages.TryGetValue((type, aName), out MethodInfo method)) {
                for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                        if (m.Name == aName && m.GetParameters().Length <= 1) {
                            method = m;
                            break;
                        }
                    }
                }
                sMessages[(type, aName)] = method;
            }
            if (method == null) {
                return;
            }
            try {
                method.Invoke(aTarget, method.GetParameters().Length == 1 ? new object[] { aArg } : null);
            }
            catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; private set; }
        /// <summary>
        /// Returns the raw deltaTime, while Unity's value is smoothed over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// Fixed at 0.02 with no setter; in Unity this is the default but can be changed.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void beginFrame()
        {
            frameCount++;
            // Every frame lasts exactly FrameTime times timeScale, with no real clock, where Unity
            // measures elapsed real time.
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }
    }
}
