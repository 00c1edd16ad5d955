// Stand-in for the Unity engine, written for this project (not Unity's code): the object model, the
// lifecycle messages and coroutines that src uses. See README and shared/engine-stand-in.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; } = "";

        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object o) => Host.destroyQueue.Add(o);

        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

        /// <summary>A copy of the object, its components' fields and its children, placed under parent.</summary>
        public static GameObject Instantiate(GameObject original, Transform parent) => Copy(original, parent, original.name + "(Clone)");

        static GameObject Copy(GameObject original, Transform parent, string name)
        {
            var children = original.transform.children.ToList();
            var copy = new GameObject(name, original.transform.GetType());
            copy.active = false;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var added = copy.components.FirstOrDefault(a => a.GetType() == c.GetType()) ?? copy.AddComponent(c.GetType());
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(GameObject.InstanceMembers | BindingFlags.DeclaredOnly))
                        f.SetValue(added, f.GetValue(c));
            }
            foreach (var child in children)
                Copy(child.gameObject, copy.transform, child.name);
            copy.SetActive(original.active);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A new object is active; typeof(RectTransform) among the types gives it a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                AddComponent(type);
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour m && activeInHierarchy)
                m.Wake();
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
                Broadcast(!was);
        }

        /// <summary>Runs Awake and OnEnable, or OnDisable, through the object and its active children.</summary>
        internal void Broadcast(bool enable)
        {
            foreach (var m in GetComponents<MonoBehaviour>())
                if (enable) m.Wake(); else m.Sleep();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active)
                    child.gameObject.Broadcast(enable);
        }

        /// <summary>Calls that method, public or private, on every script of the object that has it.</summary>
        public void SendMessage(string methodName)
        {
            var receivers = GetComponents<MonoBehaviour>().Where(m => m.GetType().GetMethod(methodName, InstanceMembers) != null).ToList();
            receivers.ForEach(m => m.Send(methodName));
            if (receivers.Count == 0)
                Console.WriteLine($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>
        /// Compares the whole name only, unlike Unity, which treats a name with '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal void Kill()
        {
            if (destroyed) return;
            if (activeInHierarchy) Broadcast(false);
            foreach (var child in transform.children.ToList())
                child.gameObject.Kill();
            foreach (var m in GetComponents<MonoBehaviour>().Where(m => m.awake))
                m.Send("OnDestroy");
            components.ForEach(c => c.destroyed = true);
            destroyed = true;
            transform.parent = null;
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain property here: setting it runs neither OnEnable nor OnDisable, as Unity would.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, live, started;

        internal void Wake()
        {
            if (!awake) { awake = true; Send("Awake"); }
            if (enabled && !live) { live = true; Send("OnEnable"); }
        }

        internal void Sleep()
        {
            if (live) { live = false; Send("OnDisable"); }
        }

        /// <summary>Calls a message method of the script; an exception is printed, as Unity logs it.</summary>
        internal object Send(string method)
        {
            try
            {
                return GetType().GetMethod(method, GameObject.InstanceMembers, null, Type.EmptyTypes, null)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine, owner = this };
            Host.coroutines.Add(coroutine);
            coroutine.Next();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopCoroutine(IEnumerator routine) =>
            Host.coroutines.Where(c => c.routine == routine).ToList().ForEach(c => c.done = true);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity also calls the new asset's Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>Keeps the local position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Ignores every localScale; Unity's world position also scales by the parents' scale.
            get => parent ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction.magnitude > 0)
                rotation = Quaternion.LookRotation(direction);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        /// <summary>The pivot is the lower left corner.</summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        int frame;
        float until;

        /// <summary>Resumes the routine once what it yielded is over.</summary>
        internal void Step()
        {
            if (!owner || !owner.gameObject.activeInHierarchy) done = true;
            var waiting = routine.Current;
            // Waits only for WaitForSeconds and WaitWhile. Any other yield, such as a Coroutine,
            // resumes the routine in the next frame, while Unity waits for that coroutine to
            // finish.
            if (done || frame == Time.frameCount || waiting is WaitForSeconds && Time.time < until
                || waiting is WaitWhile w && w.predicate())
                return;
            Next();
        }

        internal void Next()
        {
            frame = Time.frameCount;
            try
            {
                done |= !routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                done = true;
            }
            if (routine.Current is WaitForSeconds s)
                until = Time.time + s.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitWhile
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;
    }

    public class SerializeField : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
