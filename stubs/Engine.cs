// Stand-in for the Unity engine's player loop, written from what the scripts in src/ call: life cycle
// messages, coroutines, Invoke, Instantiate, Destroy and scene loading. The members that only the host
// uses (scene builders, one frame, input, quit) live here, apart from Unity's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        private const BindingFlags k_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float left)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<Component> s_Awoken = new HashSet<Component>();
        private static readonly HashSet<Component> s_Started = new HashSet<Component>();
        private static bool s_Building;
        private static bool s_InFrame;
        private static int s_PendingScene = -1;

        #region Host
        public static bool QuitRequested { get; internal set; }
        public static int ActiveScene { get; private set; } = -1;
        public static GameObject PointerOver { get; set; }

        public static void RegisterScene(int _index, Action _builder)
        {
            s_Scenes[_index] = _builder;
        }

        /// <summary>Empties the world and the clock, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject _go in s_Objects.ToArray())
            {
                DestroyNow(_go);
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_PendingScene = -1;
            ActiveScene = -1;
            QuitRequested = false;
            PointerOver = null;
            Time.timeScale = 1;
            Input.Clear();
            Input.mousePosition = Vector3.zero;
        }

        /// <summary>Marks an object built for a scene as a prefab: never alive, never found.</summary>
        public static GameObject Prefab(GameObject _go)
        {
            _go.m_Prefab = true;
            s_Objects.Remove(_go);
            foreach (Transform _child in _go.transform.m_Children)
            {
                Prefab(_child.gameObject);
            }
            return _go;
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            return s_Objects.ToArray();
        }

        public static void PressKey(KeyCode _key)
        {
            Input.s_Keys.Add(_key);
        }

        public static void ClickMouse()
        {
            Input.s_MouseDown = true;
        }

        public static void Scroll(float _delta)
        {
            Input.mouseScrollDelta = new Vector2(0, _delta);
        }

        public static void RunFrame(float _length)
        {
            s_InFrame = true;
            Time.deltaTime = _length * Time.timeScale;
            List<Component> _live = Usable();
            foreach (Component _c in _live)
            {
                if (s_Started.Add(_c) && IsUsable(_c))
                {
                    Send(_c, "Start");
                }
            }
            foreach (Component _c in _live)
            {
                if (IsUsable(_c))
                {
                    Send(_c, "Update");
                }
            }
            RunInvokes();
            RunCoroutines();
            foreach (Component _c in _live)
            {
                if (IsUsable(_c))
                {
                    Send(_c, "LateUpdate");
                }
            }
            foreach (Object _o in s_PendingDestroy.ToArray())
            {
                DestroyNow(_o);
            }
            s_PendingDestroy.Clear();
            Input.Clear();
            s_InFrame = false;
            if (s_PendingScene >= 0)
            {
                int _scene = s_PendingScene;
                s_PendingScene = -1;
                LoadScene(_scene);
            }
        }

        public static void LoadScene(int _index)
        {
            if (s_InFrame)
            {
                s_PendingScene = _index;
                return;
            }
            foreach (GameObject _go in s_Objects.ToArray())
            {
                DestroyNow(_go);
            }
            s_Coroutines.Clear();
            s_Invokes.Clear();
            ActiveScene = _index;
            s_Building = true;
            s_Scenes[_index]();
            s_Building = false;
            foreach (GameObject _go in s_Objects.ToArray())
            {
                if (_go.transform.parent == null && _go.activeInHierarchy)
                {
                    Awaken(_go);
                }
            }
        }
        #endregion

        #region LifeCycle
        internal static void Register(GameObject _go)
        {
            s_Objects.Add(_go);
        }

        private static bool IsLive(GameObject _go)
        {
            return Object.Alive(_go) && !_go.m_Prefab;
        }

        private static bool IsUsable(Component _c)
        {
            return Object.Alive(_c) && IsLive(_c.gameObject) && _c.gameObject.activeInHierarchy && (!(_c is Behaviour _b) || _b.enabled) && s_Awoken.Contains(_c);
        }

        private static List<Component> Usable()
        {
            List<Component> _list = new List<Component>();
            foreach (GameObject _go in s_Objects.ToArray())
            {
                foreach (Component _c in _go.m_Components.ToArray())
                {
                    if (_c is MonoBehaviour && IsUsable(_c))
                    {
                        _list.Add(_c);
                    }
                }
            }
            return _list;
        }

        private static void Awaken(GameObject _go)
        {
            foreach (Component _c in _go.m_Components.ToArray())
            {
                if (!_go.activeInHierarchy || !Object.Alive(_c))
                {
                    return;
                }
                if (s_Awoken.Add(_c))
                {
                    Send(_c, "Awake");
                }
                if (_c is Behaviour _b && _b.enabled && Object.Alive(_c))
                {
                    Send(_c, "OnEnable");
                }
            }
            foreach (Transform _child in _go.transform.m_Children.ToArray())
            {
                if (_child.gameObject.m_Active)
                {
                    Awaken(_child.gameObject);
                }
            }
        }

        internal static void ActivationChanged(GameObject _go, bool _active)
        {
            if (s_Building || !IsLive(_go))
            {
                return;
            }
            if (_active)
            {
                Awaken(_go);
                return;
            }
            // Deactivating an object sends no OnDisable in this stub, unlike Unity, which calls
            // OnDisable on each enabled behaviour under an object that goes inactive; only the
            // stopping of coroutines on objects that are now inactive follows Unity.
            foreach (Coroutine _co in s_Coroutines)
            {
                _co.m_Done |= !_co.m_Owner.gameObject.activeInHierarchy;
            }
        }

        internal static void ComponentAdded(Component _c)
        {
            if (!s_Building && IsLive(_c.gameObject) && _c.gameObject.activeInHierarchy)
            {
                s_Awoken.Add(_c);
                Send(_c, "Awake");
                Send(_c, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour _b)
        {
            // Turning a behaviour off sends nothing in this stub, unlike Unity, which calls
            // OnDisable when enabled goes from true to false; only the switch to true sends
            // OnEnable here.
            if (_b.enabled && !s_Building && IsLive(_b.gameObject) && _b.gameObject.activeInHierarchy && s_Awoken.Contains(_b))
            {
                Send(_b, "OnEnable");
            }
        }

        private static void Send(Component _c, string _message)
        {
            Type _type = _c.GetType();
            if (!s_Messages.TryGetValue((_type, _message), out MethodInfo _method))
            {
                for (Type _k = _type; _method == null && _k != typeof(Component); _k = _k.BaseType)
                {
                    _method = _k.GetMethod(_message, k_Fields, null, Type.EmptyTypes, null);
                }
                s_Messages[(_type, _message)] = _method;
            }
            Call(() => _method?.Invoke(_c, null));
        }

        private static void Call(Action _action)
        {
            try
            {
                _action();
            }
            catch (Exception _e)
            {
                while (_e is TargetInvocationException && _e.InnerException != null)
                {
                    _e = _e.InnerException;
                }
                string _where = _e.StackTrace?.Split('\n')[0].Trim();
                Console.WriteLine(_e.GetType().Name + ": " + _e.Message + " " + _where);
            }
        }

        internal static void Destroy(Object _obj)
        {
            if (Object.Alive(_obj))
            {
                s_PendingDestroy.Add(_obj);
            }
        }

        private static void DestroyNow(Object _obj)
        {
            if (!Object.Alive(_obj))
            {
                return;
            }
            if (_obj is GameObject _go)
            {
                foreach (Transform _child in _go.transform.m_Children.ToArray())
                {
                    DestroyNow(_child.gameObject);
                }
                foreach (Component _c in _go.m_Components)
                {
                    if (s_Awoken.Contains(_c))
                    {
                        Send(_c, "OnDestroy");
                    }
                    _c.m_Dead = true;
                }
                _go.transform.parent?.m_Children.Remove(_go.transform);
                s_Objects.Remove(_go);
            }
            else if (_obj is Component _c)
            {
                // Destroying a lone component sends it no OnDestroy in this stub, unlike Unity,
                // which calls OnDestroy on a destroyed MonoBehaviour that had been awoken; only
                // whole game objects get OnDestroy here.
                _c.gameObject.m_Components.Remove(_c);
            }
            _obj.m_Dead = true;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            if (!_owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + _owner.name + "' is inactive!");
                return null;
            }
            Coroutine _co = new Coroutine { m_Owner = _owner, m_Routine = _routine };
            s_Coroutines.Add(_co);
            Step(_co);
            return _co;
        }

        internal static void StopCoroutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            foreach (Coroutine _co in s_Coroutines)
            {
                _co.m_Done |= _co.m_Owner == _owner && _co.m_Routine == _routine;
            }
        }

        private static void Step(Coroutine _co)
        {
            _co.m_Waited = 0;
            bool _running = false;
            // a WaitUntil that already holds lets the routine go on in the same frame
            Call(() =>
            {
                do
                {
                    _running = _co.m_Routine.MoveNext();
                }
                while (_running && _co.m_Routine.Current is WaitUntil _until && _until.m_Predicate());
            });
            _co.m_Done |= !_running;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine _co in s_Coroutines.ToArray())
            {
                _co.m_Done |= !Object.Alive(_co.m_Owner) || !IsLive(_co.m_Owner.gameObject) || !_co.m_Owner.gameObject.activeInHierarchy;
                if (_co.m_Done)
                {
                    continue;
                }
                bool _resume = true;
                Call(() =>
                {
                    switch (_co.m_Routine.Current)
                    {
                        case WaitForSeconds _wait:
                            _co.m_Waited += Time.deltaTime;
                            _resume = _co.m_Waited >= _wait.m_Seconds - 1e-4f;
                            break;
                        case WaitUntil _until:
                            _resume = _until.m_Predicate();
                            break;
                    }
                });
                if (_resume)
                {
                    Step(_co);
                }
            }
            s_Coroutines.RemoveAll(_co => _co.m_Done);
        }

        internal static void Invoke(MonoBehaviour _owner, string _method, float _time)
        {
            s_Invokes.Add((_owner, _method, _time));
        }

        private static void RunInvokes()
        {
            for (int i = 0; i < s_Invokes.Count; i++)
            {
                (MonoBehaviour _owner, string _method, float _left) = s_Invokes[i];
                _left -= Time.deltaTime;
                s_Invokes[i] = (_owner, _method, _left);
                if (_left > 0)
                {
                    continue;
                }
                s_Invokes.RemoveAt(i--);
                if (Object.Alive(_owner) && _owner.gameObject.activeInHierarchy)
                {
                    // A method name that the owner does not have does nothing here, because Send
                    // finds no method and invokes nothing, unlike Unity, which logs an error that
                    // the invoked method couldn't be called.
                    Send(_owner, _method);
                }
            }
        }
        #endregion

        #region Instantiate
        internal static T Instantiate<T>(T _original, Transform _parent, (Vector3, Quaternion)? _at) where T : Object
        {
            GameObject _source = _original as GameObject ?? ((Component)(Object)_original).gameObject;
            Dictionary<object, object> _map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool _wasBuilding = s_Building;
            s_Building = true;
            GameObject _copy = CloneTree(_source, _map);
            foreach (KeyValuePair<object, object> _pair in new List<KeyValuePair<object, object>>(_map))
            {
                if (_pair.Key is Component _from && !(_from is Transform))
                {
                    CopyFields(_from, _pair.Value, _from.GetType(), _map);
                }
            }
            _copy.name = _source.name + "(Clone)";
            if (_parent != null)
            {
                _copy.transform.m_Parent = _parent;
                _parent.m_Children.Add(_copy.transform);
            }
            if (_at.HasValue)
            {
                _copy.transform.position = _at.Value.Item1;
                _copy.transform.rotation = _at.Value.Item2;
            }
            s_Building = _wasBuilding;
            if (!s_Building && _copy.activeInHierarchy)
            {
                Awaken(_copy);
            }
            return _original is GameObject ? (T)(Object)_copy : (T)_map[_original];
        }

        private static GameObject CloneTree(GameObject _source, Dictionary<object, object> _map)
        {
            GameObject _copy = new GameObject(_source.name);
            _copy.m_Active = _source.m_Active;
            if (_source.transform is RectTransform _rect)
            {
                ((RectTransform)_copy.AddComponent(typeof(RectTransform))).sizeDelta = _rect.sizeDelta;
            }
            _copy.transform.m_LocalPosition = _source.transform.m_LocalPosition;
            _copy.transform.m_LocalRotation = _source.transform.m_LocalRotation;
            _map[_source] = _copy;
            _map[_source.transform] = _copy.transform;
            foreach (Component _c in _source.m_Components)
            {
                if (!(_c is Transform))
                {
                    Component _new = (Component)Activator.CreateInstance(_c.GetType());
                    _new.gameObject = _copy;
                    _copy.m_Components.Add(_new);
                    _map[_c] = _new;
                    if (_c is Behaviour _b)
                    {
                        ((Behaviour)_new).enabled = _b.enabled;
                    }
                }
            }
            foreach (Transform _child in _source.transform.m_Children)
            {
                Transform _childCopy = CloneTree(_child.gameObject, _map).transform;
                _childCopy.m_Parent = _copy.transform;
                _copy.transform.m_Children.Add(_childCopy);
            }
            return _copy;
        }

        private static void CopyFields(object _from, object _to, Type _type, Dictionary<object, object> _map)
        {
            for (Type _k = _type; _k != null && _k != typeof(Component) && _k != typeof(Behaviour) && _k != typeof(MonoBehaviour); _k = _k.BaseType)
            {
                foreach (FieldInfo _field in _k.GetFields(k_Fields))
                {
                    bool _serialized = (_field.IsPublic && !_field.IsNotSerialized) || _field.IsDefined(typeof(SerializeField));
                    if (_serialized && !_field.IsInitOnly && CanSerialize(_field.FieldType))
                    {
                        _field.SetValue(_to, CopyValue(_field.GetValue(_from), _map));
                    }
                }
            }
        }

        private static bool CanSerialize(Type _type)
        {
            if (_type.IsValueType || _type == typeof(string) || typeof(Object).IsAssignableFrom(_type))
            {
                return true;
            }
            if (_type.IsArray)
            {
                return CanSerialize(_type.GetElementType());
            }
            if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSerialize(_type.GetGenericArguments()[0]);
            }
            return _type.IsClass && _type.IsSerializable && !typeof(Delegate).IsAssignableFrom(_type) && !(_type.Namespace ?? "").StartsWith("System");
        }

        private static object CopyValue(object _value, Dictionary<object, object> _map)
        {
            if (_value == null || _value is string || _value.GetType().IsValueType)
            {
                return _value;
            }
            if (_map.TryGetValue(_value, out object _mapped) || _value is Object)
            {
                return _mapped ?? _value;
            }
            if (_value is Array _array)
            {
                Array _newArray = Array.CreateInstance(_array.GetType().GetElementType(), _array.Length);
                _map[_value] = _newArray;
                for (int i = 0; i < _array.Length; i++)
                {
                    _newArray.SetValue(CopyValue(_array.GetValue(i), _map), i);
                }
                return _newArray;
            }
            if (_value is IList _list)
            {
                IList _newList = (IList)Activator.CreateInstance(_value.GetType());
                _map[_value] = _newList;
                foreach (object _item in _list)
                {
                    _newList.Add(CopyValue(_item, _map));
                }
                return _newList;
            }
            object _copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_value.GetType());
            _map[_value] = _copy;
            CopyFields(_value, _copy, _value.GetType(), _map);
            return _copy;
        }
        #endregion
    }
}
