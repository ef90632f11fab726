// Stand-in for the Unity engine's player loop, scene loading and prefab instantiation. The host
// (the start program, the tests) registers the scenes and prefabs, stands in for the scene and
// prefab assets, and runs the frames; the engine sends the scripts their messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene builders by name, registered by the host.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static bool loading;
        internal static string activeScene, nextScene;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() => objects.Where(o => o.activeInHierarchy).ToList();

        // Makes a built object and its children a prefab asset, kept by name for Resources.
        public static void Prefab(GameObject root)
        {
            foreach (GameObject o in Tree(root))
            {
                o.asset = true;
                objects.Remove(o);
            }
            prefabs[root.name] = root;
        }

        /// <summary>
        /// Unity may run FixedUpdate several times or not at all in one frame, and sends LateUpdate
        /// after Update. This stub runs FixedUpdate exactly once per frame and sends no LateUpdate.
        /// </summary>
        public static void Frame()
        {
            if (nextScene != null) LoadNow();
            Input.BeginFrame();
            PhotonNetwork.Dispatch();
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (Component c in objects[i].components.ToList())
                {
                    if (Runs(c) && !c.started)
                    {
                        c.started = true;
                        Send(c, "Start");
                    }
                }
            }
            List<Component> running = objects.SelectMany(o => o.components).Where(c => c.started).ToList();
            foreach (Component c in running) if (Runs(c)) Send(c, "FixedUpdate");
            Triggers();
            foreach (Component c in running) if (Runs(c)) Send(c, "Update");
            foreach (GameObject o in doomed.ToList()) Remove(o);
            doomed.Clear();
            Input.EndFrame();
        }

        static bool Runs(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);

        static void LoadNow()
        {
            foreach (GameObject o in objects.ToList()) Remove(o);
            doomed.Clear();
            touching.Clear();
            activeScene = nextScene;
            nextScene = null;
            loading = true;
            scenes[activeScene]();
            loading = false;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList()) Wake(o);
        }

        /// <summary>
        /// Unity sends OnDisable and OnDestroy to the scripts of a destroyed object, also when a
        /// new scene replaces the old one. Here they are only marked destroyed and get no message.
        /// </summary>
        static void Remove(GameObject o)
        {
            if (o.destroyed) return;
            o.transform.parent?.children.Remove(o.transform);
            foreach (GameObject d in Tree(o))
            {
                d.destroyed = true;
                d.components.ForEach(c => c.destroyed = true);
                objects.Remove(d);
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject))).ToList();

        // Awake, then OnEnable, for what became active under this object.
        internal static void Wake(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (Component c in root.components.ToList()) Wake(c);
            foreach (Transform child in root.transform) Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled) Send(c, "OnEnable");
        }

        internal static void Activate(GameObject o, bool on)
        {
            if (on) Wake(o);
            else foreach (GameObject d in Tree(o).Where(d => d.activeSelf))
                foreach (Behaviour b in d.components.OfType<Behaviour>()) if (b.enabled && b.awoken) Send(b, "OnDisable");
        }

        // Calls the message on the component if its class has it, public or not. An exception is
        // logged and the frame goes on.
        internal static void Send(Component c, string message, params object[] args)
        {
            Type type = c.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Object); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message)] = method;
            }
            if (method != null) Invoke(method, c, args);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + " in " + target.GetType().Name + "." + method.Name + ": " + e.InnerException.Message);
            }
        }

        static void SendAll(Collider to, string message, Collider other)
        {
            foreach (Component c in to.gameObject.components.ToList()) if (Runs(c)) Send(c, message, other);
        }

        // Trigger messages between each trigger collider and each other collider it overlaps.
        static void Triggers()
        {
            // Unity sends trigger messages only when one of the pair has a Rigidbody or
            // CharacterController, and sends them to disabled scripts too. This stub pairs any
            // overlapping colliders where one is a trigger, and skips disabled scripts.
            List<Collider> colliders = Physics.Active().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                SendAll(a, message, b);
                SendAll(b, message, a);
            }
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed).ToList())
            {
                SendAll(a, "OnTriggerExit", b);
                SendAll(b, "OnTriggerExit", a);
            }
            touching = now;
        }

        // Copies the object with its children and components. References into the original
        // point into the copy; the copy is not yet awake.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, parent, map);
            root.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToList())
            {
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                        else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                        {
                            Array copy = (Array)array.Clone();
                            for (int i = 0; i < copy.Length; i++)
                                if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                            f.SetValue(c, copy);
                        }
                        else if (value is UnityEvent ev) f.SetValue(c, ev.Remapped(map));
                    }
                }
            }
            return root;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActive(source.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component d = (Component)c.Copy();
                d.gameObject = copy;
                d.awoken = d.started = false;
                copy.components.Add(d);
                map[c] = d;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }
    }
}
