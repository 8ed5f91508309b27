// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour
// and Transform. Lifecycle calls (Awake, OnEnable, Start, Update, OnDisable) are made by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's object model. Object treats destroyed objects as null, and GameObject
    /// and Transform hold the component list and the parent-child tree. Changes to activation,
    /// parenting, components or enabled state are passed to Host, which makes the lifecycle calls.
    /// Instantiate and Destroy go through Host.Clone and Host.QueueDestroy.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o) { return !(o is null) && !o.destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static Object Instantiate(Object original) { return Host.Clone(original, null); }
        /// <summary>
        /// The rotation argument is ignored here, while Unity applies it to the copy.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Host.Clone(original, position);
        }
        public static void Destroy(Object obj) { Host.QueueDestroy(obj); }

        /// <summary>
        /// Returns the bare name, whereas Unity's Object.ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform trans;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.go = this;
            components.Add(trans);
            Host.objects.Add(this);
        }

        // Used by Host.Clone: a copy without the usual registration.
        internal GameObject(GameObject original, Transform copyTransform)
        {
            name = original.name;
            tag = original.tag;
            active = original.active;
            trans = copyTransform;
            Host.objects.Add(this);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (trans.parent is null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (activeInHierarchy != was) Host.ActivationChanged(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.go = this;
            components.Add(c);
            Host.Register(c);
            if (activeInHierarchy) Host.ActivationChanged(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => Alive(c as Object)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => Alive(c) && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.OfType<T>().Where(c => Alive(c as Object)).ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in trans)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Calls the named method, private ones too, on every MonoBehaviour of this object.
        public void SendMessage(string methodName, object value = null)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                var m = Host.FindMethod(mb.GetType(), methodName);
                if (m == null || mb.destroyed) continue;
                received = true;
                Host.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// A tag no object has gives an empty array here, even one never defined, where Unity
        /// throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.objects.Where(o => Alive(o) && o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        /// <summary>
        /// Read-only here, while Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return go.tag; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Host.EnabledChanged(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return Host.invokes.Any(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Host.FindMethod(GetType(), methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Host.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                bool was = go.activeInHierarchy;
                Vector3 world = position;
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null)) value.children.Add(this);
                position = world;
                if (go.activeInHierarchy != was) Host.ActivationChanged(go);
            }
        }

        // World position is the parent's world position plus the local one (no rotation or scale).
        public Vector3 position
        {
            get { return parentTransform is null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform is null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// Only a setter, which stores the angles alone; Unity's rotation also has a getter.
        /// </summary>
        public Quaternion rotation { set { eulerAngles = value.eulerAngles; } }

        // Host.Clone: a copy with no parent and no children yet.
        internal Transform CopyAlone()
        {
            var copy = (Transform)MemberwiseClone();
            copy.parentTransform = null;
            copy.children = new List<Transform>();
            return copy;
        }

        // Host.Clone: links a copied child without moving it or changing its activation.
        internal void AttachCopy(Transform copyParent)
        {
            parentTransform = copyParent;
            copyParent.children.Add(this);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
    }
}
