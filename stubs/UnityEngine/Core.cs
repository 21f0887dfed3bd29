// Stand-in for UnityEngine's object model (Object, GameObject, Component, MonoBehaviour): Unity is the host and is not rebuilt here.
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
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
                Host.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// Marks the root of the object's hierarchy in this stub, whereas Unity acts only on root
        /// objects and warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj is Component c ? c.gameObject : obj as GameObject;
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation);
        }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<object, object>();
            Cloner.busy = true;
            var copy = Cloner.CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            Cloner.busy = false;
            Cloner.CopyFields(map);
            copy.UpdateActive();
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    static class Cloner
    {
        internal static bool busy;
        static readonly object skip = new object();

        public static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.activeNow = false;
            copy.activeSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform)
                    continue;
                var made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                map[component] = made;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        public static void CopyFields(Dictionary<object, object> map)
        {
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyObject(from, pair.Value, map, true);
            }
        }

        static void CopyObject(object from, object to, Dictionary<object, object> map, bool component)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (component && (type == typeof(Object) || type == typeof(Component) || type == typeof(MonoBehaviour)))
                        continue;
                    bool engineType = type.Assembly == typeof(Object).Assembly;
                    if (!engineType && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsInitOnly)
                        continue;
                    var value = CopyValue(field.GetValue(from), map);
                    if (value != skip)
                        field.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (value is Object)
                return map.TryGetValue(value, out var mapped) ? mapped : value;
            var type = value.GetType();
            // Delegates are shared by reference here, while Unity does not serialize delegate
            // fields, so a Unity clone does not receive them.
            if (type.IsValueType || value is string || value is Delegate)
                return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    var item = CopyValue(array.GetValue(i), map);
                    copy.SetValue(item == skip ? null : item, i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    var made = CopyValue(item, map);
                    copy.Add(made == skip ? null : made);
                }
                return copy;
            }
            if (type.Assembly == typeof(Object).Assembly || (type.IsDefined(typeof(SerializableAttribute)) && type.Assembly != typeof(object).Assembly))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyObject(value, copy, map, false);
                return copy;
            }
            return skip;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool activeNow;
        internal bool keptOnLoad;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            Attach(transform);
            Host.Objects.Add(this);
            activeNow = true;
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelf_; }
            internal set { activeSelf_ = value; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value)
                return;
            activeSelf_ = value;
            UpdateActive();
        }

        internal void UpdateActive()
        {
            if (Cloner.busy)
                return;
            bool now = activeInHierarchy;
            if (now != activeNow)
            {
                activeNow = now;
                foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                {
                    if (destroyed || activeInHierarchy != now)
                        break;
                    if (now)
                        behaviour.Wake();
                    else
                    {
                        Host.StopCoroutines(behaviour);
                        if (behaviour.enabled)
                            behaviour.Call("OnDisable");
                    }
                }
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.UpdateActive();
        }

        internal void Attach(Component component)
        {
            component.gameObject_ = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                var rect = new RectTransform();
                transform.MoveTo(rect);
                components[components.IndexOf(transform)] = rect;
                rect.gameObject_ = this;
                transform = rect;
                return rect as T;
            }
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            if (activeNow && component is MonoBehaviour behaviour)
                behaviour.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found && !component.destroyed)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return activeInHierarchy ? GetComponentsInChildren<T>().FirstOrDefault() : GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found, false);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>
        /// Calls the method on every behaviour even when the object is inactive, and stays silent
        /// when none has it; Unity skips inactive objects and by default logs an error for a
        /// missing receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }

        /// <summary>
        /// Matches the whole name only; Unity also treats a name containing '/' as a path through
        /// the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;

        public GameObject gameObject
        {
            get { return gameObject_; }
        }

        public Transform transform
        {
            get { return gameObject_.transform; }
        }

        /// <summary>
        /// Only the getter forwards to the GameObject, so assigning name through a component stores
        /// it on the component alone; Unity renames the GameObject instead.
        /// </summary>
        public override string name
        {
            get { return gameObject_.name; }
        }

        public string tag
        {
            get { return gameObject_.tag; }
        }

        public bool CompareTag(string value)
        {
            return gameObject_.tag == value;
        }

        public T GetComponent<T>()
        {
            return gameObject_.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject_.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject_.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject_.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject_.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy)
                {
                    behaviour.Call(value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal int awakeFrame = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[(type, name)] = found;
            return found;
        }

        internal bool Call(string name, object argument = null)
        {
            var method = Method(GetType(), name);
            if (method == null)
                return false;
            try
            {
                var result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Host.Log(e.InnerException);
            }
            return true;
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                awakeFrame = Host.frame;
                Host.Behaviours.Add(this);
                Call("Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy)
                Call("OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvoke(this, methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
}
