// Stand-in for the Unity engine: the part a host drives. It keeps the scene's objects, sends the
// engine's messages by reflection, runs the frame loop at a fixed frame time and loads scenes with
// the builders that the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building;
        static string pendingScene;

        public static float frameTime = 1f / 60f;
        public static string loadedScene;
        /// <summary>Exceptions thrown by the game's scripts; the engine logs them and goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        public static void RegisterScene(string sceneName, Action builder) { scenes[sceneName] = builder; }

        /// <summary>Destroys every object and sets time, input and the loaded scene back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go);
            objects.Clear();
            invokes.Clear();
            errors.Clear();
            pendingScene = loadedScene = null;
            Time.Reset();
            Input.Clear();
        }

        /// <summary>Runs a builder as a scene load does: Awake and OnEnable follow once all of it is made.</summary>
        public static void Build(Action builder)
        {
            int first = objects.Count;
            building++;
            try { builder(); }
            finally { building--; }
            if (building > 0) return;
            foreach (GameObject go in objects.Skip(first).ToArray())
            {
                if (go.activeInHierarchy) Wake(go);
            }
        }

        public static void LoadLevel(string sceneName) { pendingScene = sceneName; }

        static void LoadNow(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError("Level '" + sceneName + "' couldn't be loaded");
                return;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) Destroy(go);
            invokes.RemoveAll(i => !i.owner);
            loadedScene = sceneName;
            Debug.Log("Loaded scene " + sceneName);
            Build(builder);
        }

        /// <summary>Loads a scene now, as the first scene of a run.</summary>
        public static void Load(string sceneName) { LoadNow(sceneName); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Run(float seconds)
        {
            Step((int)Math.Round(seconds / frameTime));
        }

        /// <summary>
        /// No FixedUpdate or physics messages are sent, and time moves by the fixed frameTime;
        /// Unity also calls FixedUpdate and gives a varying deltaTime.
        /// </summary>
        static void Frame()
        {
            Time.Advance(frameTime);
            MonoBehaviour[] live = Behaviours().ToArray();
            foreach (MonoBehaviour b in live)
            {
                if (b.started || !Live(b)) continue;
                b.started = true;
                MethodInfo start = Method(b.GetType(), "Start", 0);
                if (start != null && start.ReturnType == typeof(System.Collections.IEnumerator))
                    b.StartCoroutine((System.Collections.IEnumerator)Invoke(b, start, null), "Start");
                else if (start != null) Invoke(b, start, null);
            }
            Send(live, "Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (Live(due.owner)) Call(due.owner, due.method, null);
            }
            foreach (MonoBehaviour b in live)
            {
                foreach (Coroutine c in b.routines.ToArray())
                {
                    if (c.Ready) c.Step(b);
                }
                b.routines.RemoveAll(c => c.done);
            }
            foreach (Animation a in Components(typeof(Animation), false).Cast<Animation>()) a.Tick(Time.deltaTime);
            foreach (AudioSource s in Components(typeof(AudioSource), false).Cast<AudioSource>()) s.Tick(Time.deltaTime);
            Send(live, "LateUpdate");
            // Sent once per frame; Unity calls OnGUI several times per frame, once for each GUI
            // event such as layout and repaint.
            Send(live, "OnGUI");
            Input.Clear();
            GUILayout.pressed = null;
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadNow(next);
            }
        }

        /// <summary>Sends a message to every live script of the scene, as the engine does for OnApplicationPause and OnApplicationFocus.</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour b in Behaviours().ToArray()) Call(b, message, new[] { value });
        }

        static void Send(IEnumerable<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b)) Call(b, message, null);
            }
        }

        static bool Live(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Components(typeof(MonoBehaviour), false).Cast<MonoBehaviour>();
        }

        internal static IEnumerable<Component> Components(Type type, bool includeInactive)
        {
            return objects.Where(o => !o.destroyed && (includeInactive || o.activeInHierarchy))
                .SelectMany(o => o.components.Where(type.IsInstanceOfType)).ToList();
        }

        public static GameObject Find(string objectName)
        {
            // Matches the name alone and returns the last such active object; Unity's
            // GameObject.Find also reads a name containing '/' as a hierarchy path.
            return objects.LastOrDefault(o => o.activeInHierarchy && o.name == objectName);
        }

        public static IEnumerable<GameObject> ActiveObjects() { return objects.Where(o => o.activeInHierarchy).ToList(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            // While a builder runs, Awake waits until the whole build ends; in Unity, AddComponent
            // on an active object calls Awake at once.
            if (building == 0 && c is MonoBehaviour b && c.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.enableSent)
            {
                b.enableSent = true;
                Call(b, "OnEnable", null);
            }
        }

        // OnDisable goes only to a script that has had its OnEnable.
        static void Disable(MonoBehaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            Call(b, "OnDisable", null);
        }

        internal static void Enabled(MonoBehaviour b, bool value)
        {
            if (value) Wake(b);
            else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building > 0) return;
            foreach (GameObject o in Subtree(go).ToArray())
            {
                if (nowActive && o.activeInHierarchy) Wake(o);
                else if (!nowActive)
                {
                    foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
                    {
                        b.StopAllCoroutines();
                        Disable(b);
                    }
                }
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (GameObject o in Subtree(child.gameObject)) yield return o;
            }
        }

        /// <summary>
        /// Takes effect at once and removes the objects from the scene list straight away; Unity's
        /// Object.Destroy waits until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (GameObject o in Subtree(go).ToArray())
                {
                    foreach (Component c in o.components.ToArray()) DestroyComponent(c);
                    o.destroyed = true;
                    objects.Remove(o);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                b.StopAllCoroutines();
                Disable(b);
                Call(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Build(() => Copy(source, null, map));
            return map[original];
        }

        static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) { go.transform.parent = parent; go.transform.localPosition = source.transform.localPosition; }
            foreach (Component c in source.components.Skip(1))
            {
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map);
            if (parent != null) return;
            foreach (Component copy in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type t = copy.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(copy, mapped);
                        else if (value is Delegate) f.SetValue(copy, null);
                        else if (value is Object[] arr && arr.Any(e => e != null && map.ContainsKey(e)))
                        {
                            Array copyArr = (Array)arr.Clone();
                            for (int i = 0; i < arr.Length; i++)
                            {
                                if (arr[i] != null && map.TryGetValue(arr[i], out Object m)) copyArr.SetValue(m, i);
                            }
                            f.SetValue(copy, copyArr);
                        }
                    }
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) { invokes.Add((owner, method, time)); }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            }
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a script's method by name whatever its access; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object[] args)
        {
            MethodInfo m = Method(b.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return false;
            Invoke(b, m, args);
            return true;
        }

        static object Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException, b); return null; }
        }

        internal static void Report(Exception e, Object context)
        {
            errors.Add(e);
            Debug.LogError(e.ToString(), context);
        }
    }
}
