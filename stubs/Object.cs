// Stand-in for the Unity engine: objects, game objects, components and transforms, written from what
// the scripts in src/ call. It is not Unity; the host in examples/ drives it through StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only the name is returned here, while Unity's Object.ToString also adds the type in
    /// parentheses after the name.
    /// </summary>
    public class Object
    {
        internal bool m_Dead;
        public virtual string name { get; set; }

        internal static bool Alive(Object _o)
        {
            return !ReferenceEquals(_o, null) && !_o.m_Dead;
        }

        public static implicit operator bool(Object _o)
        {
            return Alive(_o);
        }

        public static bool operator ==(Object _a, Object _b)
        {
            if (!Alive(_a) || !Alive(_b))
            {
                return !Alive(_a) && !Alive(_b);
            }
            return ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return _other is Object _o ? this == _o : ReferenceEquals(_other, null) && !Alive(this);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object _obj)
        {
            Engine.Destroy(_obj);
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            return Engine.Instantiate(_original, null, null);
        }

        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
        {
            return Engine.Instantiate(_original, null, (_position, _rotation));
        }

        public static T Instantiate<T>(T _original, Transform _parent) where T : Object
        {
            return Engine.Instantiate(_original, _parent, null);
        }

        public static Object FindObjectOfType(Type _type)
        {
            foreach (GameObject _go in Engine.LiveObjects())
            {
                Component _c = _go.activeInHierarchy ? _go.GetComponent(_type) : null;
                if (_c != null)
                {
                    return _c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_Prefab;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string _name)
        {
            name = _name;
            Transform _t = new Transform();
            _t.gameObject = this;
            m_Components.Add(_t);
            Engine.Register(this);
        }

        public Transform transform => (Transform)m_Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool _value)
        {
            if (m_Active == _value)
            {
                return;
            }
            bool _was = activeInHierarchy;
            m_Active = _value;
            if (_was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, _value);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type _type)
        {
            Component _c = (Component)Activator.CreateInstance(_type);
            _c.gameObject = this;
            if (_c is Transform _rect)
            {
                transform.MoveTo(_rect);
                m_Components[0] = _rect;
                return _rect;
            }
            m_Components.Add(_c);
            Engine.ComponentAdded(_c);
            return _c;
        }

        public Component GetComponent(Type _type)
        {
            foreach (Component _c in m_Components)
            {
                if (_type.IsInstanceOfType(_c))
                {
                    return _c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component _c in m_Components)
            {
                if (_c is T _t)
                {
                    return _t;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> _found = new List<T>();
            foreach (Component _c in m_Components)
            {
                if (_c is T _t)
                {
                    _found.Add(_t);
                }
            }
            return _found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] _all = GetComponentsInChildren<T>();
            return _all.Length > 0 ? _all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> _found = new List<T>();
            Collect(this, _found);
            return _found.ToArray();
        }

        private static void Collect<T>(GameObject _go, List<T> _found)
        {
            if (!_go.activeInHierarchy)
            {
                return;
            }
            foreach (Component _c in _go.m_Components)
            {
                if (_c is T _t)
                {
                    _found.Add(_t);
                }
            }
            foreach (Transform _child in _go.transform.m_Children)
            {
                Collect(_child.gameObject, _found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => Alive(this) && m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator _routine)
        {
            return Engine.StartCoroutine(this, _routine);
        }

        public void StopCoroutine(IEnumerator _routine)
        {
            Engine.StopCoroutine(this, _routine);
        }

        public void Invoke(string _methodName, float _time)
        {
            Engine.Invoke(this, _methodName, _time);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T { name = typeof(T).Name };
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value);
        }

        public Vector3 position
        {
            // Position here is built only from parent positions and rotations and takes no scale
            // into account, while Unity also applies each parent's scale. A child of a scaled
            // parent therefore lands somewhere else in Unity.
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition;
            set => m_LocalPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public void SetParent(Transform _parent)
        {
            Vector3 _pos = position;
            Quaternion _rot = rotation;
            m_Parent?.m_Children.Remove(this);
            m_Parent = _parent;
            _parent?.m_Children.Add(this);
            position = _pos;
            rotation = _rot;
        }

        public void LookAt(Vector3 _worldPosition)
        {
            Vector3 _dir = _worldPosition - position;
            if (_dir.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(_dir);
            }
        }

        public void Rotate(Vector3 _axis, float _angle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(_angle, _axis);
        }

        internal void MoveTo(Transform _other)
        {
            _other.m_LocalPosition = m_LocalPosition;
            _other.m_LocalRotation = m_LocalRotation;
            _other.m_Parent = m_Parent;
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = _other;
            }
            foreach (Transform _child in m_Children)
            {
                _child.m_Parent = _other;
                _other.m_Children.Add(_child);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal float m_Waited;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float _seconds)
        {
            m_Seconds = _seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> _predicate)
        {
            m_Predicate = _predicate;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity keeps it in the attribute's header
        /// field and draws it above the field in the inspector.
        /// </summary>
        public HeaderAttribute(string _header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
