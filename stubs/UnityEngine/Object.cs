// A stand-in for the game engine (UnityEngine): objects, components and their copies. It draws nothing.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => (object)obj != null && !obj.destroyed;

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Unlike Unity, the copy is not made a child of parent. Only the parent's position is
        /// added to the original's, with no rotation or scale.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original);
            copy.transform.position = parent.position + original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            // The copy starts active whatever the original's state, while in Unity a copy of an
            // inactive object stays inactive.
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            var map = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component c in original.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                clone.awoken = clone.started = false;
                if (clone is Renderer renderer) renderer.own = null;
                copy.components.Add(clone);
                map[c] = clone;
            }
            // Fields that pointed at the original or its components point at the copy's.
            foreach (Component c in copy.components)
                for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(c) is object value && map.TryGetValue(value, out object to))
                            field.SetValue(c, to);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.pending.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public static GameObject Find(string name) => Engine.world.Find(o => o.activeSelf && o.name == name);
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }
}
