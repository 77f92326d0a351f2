/*
 * Runs random timed events that are picked by method name from a serialized list. A looping
 * coroutine waits m_eventTime seconds while no event is active, then rolls a percent chance to
 * start one. SpawnRandomEvent marks an event as active and calls the chosen method by name through
 * Invoke. The power outage event sets DataManager's power state and turns the lights off one at a
 * time. FixPowerOutage sets the power state back, turns the lights on again in reverse order and
 * clears the active flag so the timer rolls again. The A and S keys start an event and fix the
 * outage directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;
using UnityEngine;

public class EventManager : MonoBehaviour
{
    public static EventManager instance;
    [SerializeField] private List<Events> m_eventList;

    [SerializeField] private GameObject m_powerOnButton, m_powerButton;
    [Header("Manual Generic Settings")]
    [SerializeField] private List<Light> m_lights;

    [Header("Events Settings")]
    [SerializeField] private float m_eventTime = 100;
    /// <summary>
    /// Percent chance, out of 100, that an event starts after each m_eventTime wait.
    /// </summary>
    [SerializeField] private int m_eventChance = 5;

    [Header("PowerOutage Event Settings")]
    [SerializeField] private float m_lightChangingTime = 0.4f;
    /// <summary>
    /// Set by SpawnRandomEvent and cleared by FixPowerOutage; while it is true no new event can
    /// start.
    /// </summary>
    private bool m_eventActive;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        StartCoroutine(EventSpawnTimer());
        m_powerOnButton.SetActive(false);
        m_powerButton.SetActive(true);
    }
    void PowerOutage()
    {
        
        DataManager.Instance.SetPower(true);

        StartCoroutine(ChangeLightsAndButtonConditions(false));
    }
    public void FixPowerOutage()
    {
        
        DataManager.Instance.SetPower(false);

        
        StartCoroutine(ChangeLightsAndButtonConditions(true));
        // Clearing the flag lets EventSpawnTimer go back to rolling for new events.
        m_eventActive = false;
    }
    void UpdatePowerButtons(bool _turnOn)
    {
        m_powerButton.SetActive(_turnOn);
        m_powerOnButton.SetActive(!_turnOn);
    }
    IEnumerator ChangeLightsAndButtonConditions(bool _turnOn)
    {
        UpdatePowerButtons(_turnOn);

        Debug.Log(_turnOn);
        
        // Turning off walks the lights from first to last and turning on walks them from last to
        // first, one light every m_lightChangingTime seconds.
        if (!_turnOn)
        {
            for (int i = 0; i < m_lights.Count; i++)
            {
                // Stops the sweep early once PowerOff equals _turnOn, so a power change that
                // happens partway through halts this sequence.
                if (DataManager.Instance.PowerOff == _turnOn) break;
                m_lights[i].gameObject.SetActive(_turnOn);
                yield return new WaitForSeconds(m_lightChangingTime);
            }
        }
        else if (_turnOn)
        {
            for (int i = m_lights.Count - 1; i > -1; i--)
            {
                Debug.Log(_turnOn + " " + DataManager.Instance.PowerOff);
                if (DataManager.Instance.PowerOff == _turnOn) break;
                m_lights[i].gameObject.SetActive(_turnOn);
                yield return new WaitForSeconds(m_lightChangingTime);
            }
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            SpawnRandomEvent();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            FixPowerOutage();
        }
    }
    IEnumerator EventSpawnTimer()
    {
        
        while (gameObject.activeSelf)
        {

            if (m_eventActive == false)
            {
                yield return new WaitForSeconds(m_eventTime);
                // Random.Range(0, 100) returns 0–99 and the test is <=, so with the default chance
                // of 5 the roll passes for 6 of the 100 values.
                if (Random.Range(0, 100) <= m_eventChance)
                {
                    SpawnRandomEvent();
                }
            }
            else yield return new WaitForSeconds(1);
        }
        StartCoroutine(EventSpawnTimer());
    }
    void SpawnRandomEvent()
    {
        if (m_eventActive) return;

        m_eventActive = true;
        var currentEvent = m_eventList[Random.Range(0, m_eventList.Count)];
        // Invoke looks up a method on this component by name, so each functionName must match a
        // method here, such as PowerOutage.
        Invoke(currentEvent.functionName, 0f);
    }
    [System.Serializable]
    private struct Events
    {
        public string functionName;
    }
}
