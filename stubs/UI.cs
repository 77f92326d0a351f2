// Stand-in for Unity's UI, event system, UnityEvent, TextMeshPro and Cinemachine packages, written
// from what the scripts in src/ call.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 _arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction _call) => m_Calls.Add(_call);
        public void RemoveListener(UnityAction _call) => m_Calls.Remove(_call);

        public void Invoke()
        {
            foreach (UnityAction _call in m_Calls.ToArray())
            {
                _call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> _call) => m_Calls.Add(_call);

        public void Invoke(T0 _arg0)
        {
            foreach (UnityAction<T0> _call in m_Calls.ToArray())
            {
                _call(_arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject() => Object.Alive(Engine.PointerOver);
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData _eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData _eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>
        /// The value is neither clamped nor rounded here, while Unity's Slider clamps it to
        /// minValue..maxValue (0 to 1 by default) and rounds it when whole numbers are set.
        /// </summary>
        public float value
        {
            get => m_Value;
            set
            {
                if (m_Value != value)
                {
                    m_Value = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;
        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace Cinemachine
{
    using UnityEngine;

    public struct LensSettings
    {
        public float FieldOfView;
    }

    public struct AxisState
    {
        public float Value;
        public float m_MaxSpeed;
        public float m_InputAxisValue;
    }

    public class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens;
        public Transform Follow;

        /// <summary>
        /// The component is looked up on this game object itself, while in Cinemachine the pipeline
        /// components sit on a hidden child of the virtual camera.
        /// </summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }

    /// <summary>Turns its axis by the input each frame and sets the main camera on the orbit around Follow.</summary>
    public class CinemachineOrbitalTransposer : CinemachineComponentBase
    {
        public AxisState m_XAxis;
        public Vector3 m_FollowOffset;

        private void LateUpdate()
        {
            m_XAxis.Value += m_XAxis.m_InputAxisValue * m_XAxis.m_MaxSpeed * Time.deltaTime;
            CinemachineVirtualCamera _vcam = GetComponent<CinemachineVirtualCamera>();
            Vector3 _center = _vcam.Follow != null ? _vcam.Follow.position : Vector3.zero;
            if (Camera.main != null)
            {
                Camera.main.transform.position = _center + Quaternion.AngleAxis(m_XAxis.Value, Vector3.up) * m_FollowOffset;
                Camera.main.transform.LookAt(_center);
            }
        }
    }
}
