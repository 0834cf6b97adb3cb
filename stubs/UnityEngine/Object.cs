// A plain stand-in of the Unity engine, written from this project's calls: objects, components and
// the scripts' own Awake, Start, Update and message methods, found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>
        /// Keeps the target's GameObject when a level loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            gameObject.kept = true;
        }

        /// <summary>
        /// Destroys the GameObject at once, with its components.
        /// </summary>
        public static void Destroy(Object target) {
            ((GameObject)target).Destroy();
        }

        // A destroyed object counts as null, as in the engine.
        public static bool operator ==(Object a, Object b) {
            if (!a || !b) return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool(Object target) {
            return !ReferenceEquals(target, null) && !target.destroyed;
        }

        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>
        /// Any string is taken as a tag here, while Unity throws when a tag not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            // Awake runs here even on an inactive object, while Unity calls it on adding only for
            // an active object and otherwise at first activation.
            component.Call("Awake", null);
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value) {
            if (value != activeSelf) {
                activeSelf = value;
                Host.Print(name + (value ? " shown" : " hidden"));
            }
        }

        /// <summary>
        /// Calls the method on each component that has it, with the value as its argument when
        /// given.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            if (!Send(methodName, value))
                Host.Print("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal bool Send(string methodName, object value) {
            bool received = false;
            foreach (Component component in components.ToArray()) {
                received |= component.Call(methodName, value);
            }
            return received;
        }

        internal void Destroy() {
            // Destruction takes effect at once here, while Unity's Object.Destroy waits until
            // after the current Update loop.
            destroyed = true;
            components.ForEach(component => component.destroyed = true);
            all.Remove(this);
        }

        public static GameObject Find(string name) {
            return all.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return all.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        internal bool Call(string methodName, object value) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null) return false;
            object[] arguments = method.GetParameters()
                .Select((p, i) => i == 0 && value != null ? Convert.ChangeType(value, p.ParameterType) : p.HasDefaultValue ? p.DefaultValue : null)
                .ToArray();
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }
    }

    public sealed class Transform : Component {
        public Vector3 position;
    }

    public class MonoBehaviour : Component {
        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            Host.Resume(this, routine);
        }
    }
}
