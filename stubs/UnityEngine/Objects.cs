// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// plain C# objects that the Engine stand-in runs; no native engine behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        internal static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !Alive(x), yNull = !Alive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return Alive(exists);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var source = Root(original).transform;
            return Spawn(original, null, false, source.position, source.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Spawn(original, null, false, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Spawn(original, parent, false, position, rotation);
        }

        // The clone keeps the original's local pose under the parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Spawn(original, parent, true, Vector3.zero, Quaternion.identity);
        }

        // The clone is placed before its Awake, as Unity does.
        private static T Spawn<T>(T original, Transform parent, bool local, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = Root(original).transform;
            var clone = Engine.Clone(source.gameObject);
            clone.transform.SetParent(parent);
            if (local)
            {
                clone.transform.localPosition = source.localPosition;
                clone.transform.localRotation = source.localRotation;
                clone.transform.localScale = source.localScale;
            }
            else
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            Engine.Wake(clone);
            return Pick(original, clone);
        }

        private static GameObject Root(Object original)
        {
            return original as GameObject ?? ((Component)original).gameObject;
        }

        private static T Pick<T>(T original, GameObject clone) where T : Object
        {
            if (original is GameObject) return (T)(Object)clone;
            return (T)(Object)clone.components[((Component)(Object)original).gameObject.components.IndexOf((Component)(Object)original)];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().Where(c => Alive(c)).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool inScene;
        private bool active = true;
        private Transform trans;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.gameObject = this;
            components.Add(trans);
            Engine.MoveToScene(this, true);
        }

        public Transform transform { get { return trans; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            if (!value) Engine.Disable(this);
            active = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type) == null) AddComponent(required.m_Type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Engine.FillSerialized(component);
            if (component is Transform)
            {
                trans.ReplaceBy((Transform)component);
                components[components.IndexOf(trans)] = component;
                trans = (Transform)component;
            }
            else
            {
                components.Add(component);
            }
            Engine.Wake(this);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && Alive(c));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponentsInChildren<T>()
        {
            return trans.GetComponentsInChildren<T>();
        }

        public static GameObject Find(string name)
        {
            // Names are matched whole here; Unity treats a name containing '/' as a path through
            // the hierarchy.
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just matches nothing here; Unity throws for an undefined
            // tag.
            return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        [NonSerialized] internal bool awoken, started, enabledCalled;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }

        public Transform transform { get { return owner.transform; } }

        public override string name { get { return owner.name; } set { owner.name = value; } }

        public bool CompareTag(string tag)
        {
            return owner.tag == tag;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched too here; Unity's GetComponentInParent without
            // includeInactive finds components only on active objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>().Where(c => Alive(c as Object)));
            foreach (var child in t.children) Collect(child, found);
        }

        // Behaviours switch enabled; other components count as always enabled.
        internal virtual bool isEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (value) Engine.Wake(gameObject);
                else Engine.Disable(this);
            }
        }

        internal override bool isEnabled { get { return on; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }
}
