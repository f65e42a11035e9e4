// A stand-in for Unity, not the engine: only what src/ and the example call. Objects and components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Instantiate(original, position, rotation, null);

        // Copies every object and component of the hierarchy, then points each copied field that
        // referred inside the original (directly or in a list or array) at its counterpart.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (Transform t in original.GetComponentsInChildren<Transform>())
            {
                // The copy keeps the original's name, where Unity adds "(Clone)"; so here copies
                // still count under the names "Trail" and "Krater" in the status line.
                copies[t.gameObject] = t.gameObject.MemberwiseClone();
                foreach (Component c in t.gameObject.components)
                {
                    // Every field, private ones included, is copied, where Unity copies only
                    // serialized fields.
                    copies[c] = c.MemberwiseClone();
                }
            }
            foreach (object copy in copies.Values)
            {
                for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(copy, Counterpart(field.GetValue(copy), copies));
                    }
                }
                if (copy is MonoBehaviour behaviour) behaviour.started = false;
                if (copy is GameObject gameObject) SceneManager.active.objects.Add(gameObject);
            }
            Transform root = ((GameObject)copies[original]).transform;
            root._parent = null;
            root.localPosition = position;
            root.localRotation = rotation;
            root.parent = parent;
            return root.gameObject;
        }

        static object Counterpart(object value, Dictionary<object, object> copies)
        {
            if (value != null && copies.TryGetValue(value, out object copy)) return copy;
            if (value is Array array)
            {
                array = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(Counterpart(array.GetValue(i), copies), i);
                return array;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) newList.Add(Counterpart(item, copies));
                return newList;
            }
            return value;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(GameObject obj)
        {
            if (obj != null) SceneManager.active.destroyed.Add(obj);
        }

        public static T FindObjectOfType<T>() => SceneManager.active.Live<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => SceneManager.active.Live<T>().ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        // A new object joins the active scene.
        public GameObject(string name)
        {
            this.name = name;
            this.transform = AddComponent<Transform>();
            SceneManager.active.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            }
            // No Awake or OnEnable is called, where Unity calls them at once for a behaviour on an
            // active object.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are included, where Unity's form without arguments leaves them out.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default;
        }

        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => SceneManager.active.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    // World position and rotation over the parent chain; children follow their parent.
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        // Keeps the world position and rotation, as Unity does.
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        // In local axes.
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }
}
