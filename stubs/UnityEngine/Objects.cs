// Stand-in for UnityEngine's scene objects (Object, GameObject, Component, Transform, RectTransform), plain.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        [NonSerialized]
        internal bool _destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    _name = value;
                }
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                // A null original gives null here, whereas Unity's Instantiate throws an
                // ArgumentException for null.
                return original == null ? null : (T)original.MemberwiseClone();
            }
            var map = new Dictionary<Object, Object>();
            var copies = new List<GameObject>();
            GameObject copy = CloneTree(source, map, copies);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            foreach (GameObject go in copies)
            {
                go.AwakePending();
            }
            return (T)map[original];
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            // Only components are collected, so FindObjectsOfType<GameObject> returns an empty
            // array in this stub, while Unity returns the GameObjects themselves.
            foreach (GameObject go in Engine._objects)
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go._components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> copies)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            copy._activeSelf = source._activeSelf;
            copies.Add(copy);
            map[source] = copy;
            map[source.transform] = copy.transform;
            for (int i = 1; i < source._components.Count; i++)
            {
                map[source._components[i]] = copy.Attach((Component)Activator.CreateInstance(source._components[i].GetType(), true), false);
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, map, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)
                        || !engine && !field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map, depth));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            // A null field of a [Serializable] class stays null in the copy, whereas Unity's
            // serializer gives such a field a new default instance.
            Type type = value?.GetType();
            if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && depth < 10)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // Any other value, such as a Dictionary or a class without [Serializable], goes into
            // the copy as the same reference, so original and clone share it; Unity does not
            // serialize such fields, so its copy keeps what its constructor and field initializers
            // gave.
            return value;
        }
    }

    public class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;

        public GameObject(string name = "GameObject")
            : this(name, typeof(Transform))
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform(), false);
            Engine._objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                bool was = activeInHierarchy;
                _activeSelf = value;
                ActivationChanged(was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Attach((Component)Activator.CreateInstance(type, true), true);

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                MethodInfo method = c is MonoBehaviour ? Engine.FindMethod(c.GetType(), methodName, 1) ?? Engine.FindMethod(c.GetType(), methodName, 0) : null;
                if (method != null)
                {
                    received = true;
                    Engine.Invoke(c, method, method.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received)
            {
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            }
        }

        internal Component Attach(Component c, bool awake)
        {
            c._gameObject = this;
            _components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine._behaviours.Add(mb);
                if (awake && activeInHierarchy)
                {
                    mb.CallAwake();
                }
            }
            return c;
        }

        internal void ActivationChanged(bool was)
        {
            if (activeInHierarchy == was)
            {
                return;
            }
            if (was)
            {
                ForEachInTree(go => go._components.ForEach(c => (c as MonoBehaviour)?.StopAllCoroutines()));
            }
            else
            {
                ForEachInTree(go => go.AwakePending());
            }
        }

        internal void AwakePending()
        {
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb._awoken && activeInHierarchy && c._gameObject == this)
                {
                    mb.CallAwake();
                }
            }
        }

        private void ForEachInTree(Action<GameObject> action)
        {
            action(this);
            foreach (Transform child in transform._children.ToArray())
            {
                child.gameObject.ForEachInTree(action);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain flag here: setting it calls no OnEnable or OnDisable, which Unity's
        /// setter does for scripts.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Transform : Component
    {
        [NonSerialized]
        private Transform _parent;
        [NonSerialized]
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _rotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 position
        {
            // World position is the parent's position plus the local position, without the
            // parent's rotation and scale that Unity applies; rotation below is likewise never
            // combined with a parent's.
            get => _parent == null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _rotation;
            set => _rotation = value;
        }

        public Vector3 forward
        {
            get => new Vector3(2 * (_rotation.x * _rotation.z + _rotation.w * _rotation.y), 2 * (_rotation.y * _rotation.z - _rotation.w * _rotation.x), 1 - 2 * (_rotation.x * _rotation.x + _rotation.y * _rotation.y));
            set => _rotation = Quaternion.LookRotation(value);
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            if (worldPositionStays)
            {
                // Only the position is kept; Unity's SetParent with worldPositionStays also keeps
                // world rotation and scale.
                position = world;
            }
            gameObject.ActivationChanged(was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
