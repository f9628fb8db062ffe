// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): not the engine, only what the parts use, done plainly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>Every object not destroyed yet, what Resources.FindObjectsOfTypeAll searches.</summary>
        internal static readonly HashSet<Object> live = new HashSet<Object>();

        private string objectName = "";
        internal bool destroyed;

        public Object() => live.Add(this);

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Destroys at once; from then on the object compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            obj.destroyed = true;
            live.Remove(obj);
            obj.OnDestroyed();
        }

        internal virtual void OnDestroyed() { }

        private static bool IsNull(Object obj) => obj is null || obj.destroyed;

        /// <summary>A copy of a GameObject at that position, with copies of its components, each woken as the engine does.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            foreach (var component in original.components.Where(c => c is not UnityEngine.Transform).ToList())
                copy.AddComponent(component.GetType(), c => CopyFields(component, c));
            return copy;
        }

        private static void CopyFields(object from, object to)
        {
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    field.SetValue(to, field.GetValue(from));
        }

        public static T[] FindObjectsOfType<T>() where T : Object => live.OfType<T>().Where(o => o is not Component c || c.gameObject.activeSelf).ToArray();

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !IsNull(obj);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        /// <summary>A destroyed component leaves this list at once.</summary>
        internal readonly List<Component> components = new List<Component>();

        private readonly HashSet<Component> awake = new HashSet<Component>();

        public Transform transform { get; }

        /// <summary>Awake runs only on an active object: on an inactive one, when it is activated.</summary>
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>Adds a component and runs its Awake at once, as the engine does.</summary>
        public Component AddComponent(Type type) => AddComponent(type, null);

        internal Component AddComponent(Type type, Action<Component> beforeAwake)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            beforeAwake?.Invoke(component);
            if (component is MonoBehaviour behaviour)
                EngineLoop.Register(behaviour);
            if (activeSelf) Wake(component);
            return component;
        }

        private void Wake(Component component)
        {
            if (awake.Add(component))
                EngineLoop.Call(component, "Awake");
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>The components of this object and of all its children, inactive ones too when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            void Collect(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeSelf) return;
                found.AddRange(t.gameObject.components.OfType<T>());
                foreach (var child in t.children) Collect(child);
            }
            Collect(transform);
            return found.ToArray();
        }

        /// <summary>The object itself, as the engine gives it.</summary>
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                foreach (var component in components.ToList())
                    Wake(component);
        }

        internal void Remove(Component component) => components.Remove(component);

        internal override void OnDestroyed()
        {
            foreach (var component in components.ToList())
                Destroy(component);
            foreach (var child in transform.children.ToList())
                Destroy(child.gameObject);
        }
    }

    public static class Resources
    {
        /// <summary>Every loaded object of that type, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.OfType<T>().ToArray();
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }

        /// <summary>The renderer's own copy of its material, named "… (Instance)", made on first use as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!instanced && shared != null) shared = new Material(shared) { name = shared.name + " (Instance)" };
                instanced = true;
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        internal override void OnDestroyed()
        {
            gameObject.Remove(this);
            EngineLoop.Call(this, "OnDestroy");
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the named method after <paramref name="time"/> seconds, then every <paramref name="repeatRate"/> seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.Schedule(this, methodName, Time.time + time, repeatRate);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;

        public Transform parent { get; private set; }

        /// <summary>Relative to the parent, so a child follows its parent's movement.</summary>
        public Vector3 localPosition { get => localPos; set => localPos = value; }

        public Vector3 position
        {
            get => parent == null ? localPos : parent.position + localPos;
            set => localPos = parent == null ? value : value - parent.position;
        }

        /// <summary>Reparents, keeping the world position.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }
    }
}
