// Stand-in for the Unity engine's runtime services (time, input, log, camera, lights, animator, sound,
// particles, scenes), written from what the scripts in src/ call.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            Console.WriteLine(_message);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum KeyCode
    {
        A, B, E, Q, R, S, Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        internal static bool s_MouseDown;

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; internal set; }

        /// <summary>A key that the host presses is down, and held, for one frame.</summary>
        public static bool GetKey(KeyCode _key) => s_Keys.Contains(_key);
        public static bool GetKeyDown(KeyCode _key) => s_Keys.Contains(_key);
        /// <summary>
        /// Only button 0 can ever report a press here, while Unity also reports the right (1) and
        /// middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int _button) => _button == 0 && s_MouseDown;

        internal static void Clear()
        {
            s_Keys.Clear();
            s_MouseDown = false;
            mouseScrollDelta = new Vector2(0, 0);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireCube(Vector3 _center, Vector3 _size) { }
        public static void DrawWireSphere(Vector3 _center, float _radius) { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera on an active game object is returned here, with no tag check and even when
        /// the camera is disabled. Unity's Camera.main returns only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>A fixed top-down view: the screen point x,y lies over the world point x,0,y.</summary>
        public Ray ScreenPointToRay(Vector3 _position)
        {
            return new Ray(new Vector3(_position.x, 10f, _position.y), Vector3.up * -1f);
        }
    }

    public class Light : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public string LastTrigger { get; private set; }

        public void SetBool(string _name, bool _value) => Bools[_name] = _value;
        public void SetTrigger(string _name) => LastTrigger = _name;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string _name, int _lengthSamples, int _channels, int _frequency, bool _stream)
        {
            return new AudioClip { name = _name, length = (float)_lengthSamples / _frequency };
        }
    }

    /// <summary>Stands in for the speaker: a line is printed when it starts playing (play on awake).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public int priority = 128;

        private void OnEnable()
        {
            if (clip != null)
            {
                Console.WriteLine("(sound) " + clip.name + " volume " + volume + " pitch " + pitch + " priority " + priority);
            }
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_StartLifetimeMultiplier = 1f;
        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem _system)
            {
                m_System = _system;
            }

            public float startLifetimeMultiplier
            {
                get => m_System.m_StartLifetimeMultiplier;
                set => m_System.m_StartLifetimeMultiplier = value;
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Exposed = new Dictionary<string, float>();

        /// <summary>A mixer whose exposed parameters start at 0 dB.</summary>
        public AudioMixer(params string[] _exposed)
        {
            foreach (string _name in _exposed)
            {
                m_Exposed[_name] = 0f;
            }
        }

        public bool GetFloat(string _name, out float _value) => m_Exposed.TryGetValue(_name, out _value);

        public bool SetFloat(string _name, float _value)
        {
            if (!m_Exposed.ContainsKey(_name))
            {
                return false;
            }
            m_Exposed[_name] = _value;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int _sceneBuildIndex) => Engine.LoadScene(_sceneBuildIndex);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Named by a using directive in src/; no member of it is called.</summary>
    public static class Assert
    {
    }
}

namespace Unity.Mathematics
{
    public struct quaternion
    {
        public static readonly quaternion identity = new quaternion();

        /// <summary>
        /// Every quaternion converts to the identity rotation here, whatever it holds, while the
        /// Unity.Mathematics conversion keeps the rotation's value.
        /// </summary>
        public static implicit operator UnityEngine.Quaternion(quaternion _q) => UnityEngine.Quaternion.identity;
    }
}
