// Stand-in for the game engine (Unity): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None, InstanceID }

    public class Object
    {
        private static int _lastId;
        [NonSerialized] internal readonly int id = ++_lastId;
        [NonSerialized] internal bool destroyed;
        private string _name;

        public virtual string name { get => _name; set => _name = value; }

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => IsAlive(a) ? ReferenceEquals(a, b) : !IsAlive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent);
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Engine.FindObjects<T>();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.Register(this);
            transform = AddComponent<RectTransform>();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string value) => tag == value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);

            var component = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(component, 0);
            component.go = this;
            components.Add(component);
            Engine.Refresh(this);
            return component;
        }

        public T GetComponent<T>() => components.Where(IsAlive).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.Where(IsAlive).FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        [NonSerialized] internal bool awoken, started, live;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.Refresh(go);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
    }
}
