/*
 * Shows one contract and runs its two timers. StartContract fills in the texts, and
 * StartContractButtons shows the offer and starts a whole-second expiration countdown that
 * declines the offer when it reaches zero. Accept stops that countdown and starts a frame-based
 * contract timer in Update, which calls Fail when it runs out. Deliver removes the required parts
 * from storage and calls Succeed. Succeed and Fail report to ContractManager.CompleteContract and
 * close the panel, while Decline closes it and only clears the manager's contractActive flag.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContractUI : MonoBehaviour
{
    public static ContractUI instance;

    [Header("Manual Assignments")]
    [SerializeField] private TextMeshProUGUI m_contractRequirementsText;
    [SerializeField] private TextMeshProUGUI m_contractTimerText;
    [SerializeField] private TextMeshProUGUI m_contractMoneyText;

    [SerializeField] private GameObject m_contractButtons;
    [SerializeField] private GameObject m_contractFinishButton;
    [SerializeField] private GameObject m_expirationTimerObject;

    private bool m_timerStarted;

    private ContractManager m_manager;
    private Contract _latestContract;
    private Animator m_anim;
    private float m_contractTime;
    /// <summary>
    /// Kept so that AcceptButtons and CloseButtons can stop this same coroutine instance.
    /// </summary>
    private IEnumerator m_countdown;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        m_manager = ContractManager.instance;
        m_anim = GetComponentInChildren<Animator>();

        // Hides every text and button at start, so the panel stays empty until
        // StartContractButtons runs.
        CloseButtons();
    }
    public void StartContract(Contract _contract)
    {
        m_anim.SetTrigger("Open");
        _latestContract = _contract;
        string _fromTypeName = System.Enum.GetName(typeof(ItemTypes), _contract.requiredMechPart);
        // The enum member's name is used as the display name, with an "s" appended for the plural.
        m_contractRequirementsText.text = string.Format("Make \n {0} \n {1}s", _contract.requiredMechPartAmount, _fromTypeName);
        m_contractMoneyText.text = string.Format("You will earn: ${0}", _contract.moneyEarned);
        // Shows the full contract time; the countdown in Update only starts on Accept.
        SetTimerTextNumber(_contract.contractTime);
    }
    IEnumerator CountdownTillContractExpires()
    {
        TextMeshProUGUI _timerText = m_expirationTimerObject.GetComponentInChildren<TextMeshProUGUI>();

        // Whole seconds, read from ContractManager once when the coroutine starts.
        int _time = m_manager.contractExpirationTime;
        _timerText.text = _time.ToString();
        // The loop ends by itself once the timer text is no longer active, e.g. after
        // AcceptButtons or CloseButtons hides its parent object.
        while (_timerText.isActiveAndEnabled)
        {
            yield return new WaitForSeconds(1f);
            // Checked again after the wait because the panel may have been hidden during that
            // second; without it a hidden offer could still count down and be declined.
            if (_timerText.isActiveAndEnabled)
            {
                _time--;
                _timerText.text = _time.ToString();
                if (_time <= 0)
                {
                    Decline();
                    break;
                }
            }
        }
    }
    private void Update()
    {
        if (m_timerStarted)
        {
            // Uses scaled time, so the contract timer stands still while the pause menu sets
            // timeScale to 0.
            m_contractTime -= Time.deltaTime;
            // Rounded for display, e.g. 12.6 seconds left shows as 13.
            SetTimerTextNumber(Mathf.RoundToInt(m_contractTime));
            if (m_contractTime <= 0)
            {
                // Fail clears m_timerStarted, so this fires once per accepted contract.
                Fail();
            }
        }
    }

    void SetTimerTextNumber(float _number)
    {
        m_contractTimerText.text = string.Format("Time left: {0} Seconds", _number);
    }

    /// <summary>
    /// Reports success for the contract last passed to StartContract, then hides the panel and
    /// stops the contract timer.
    /// </summary>
    public void Succeed()
    {
        m_manager.CompleteContract(true, _latestContract);
        CloseButtons();
        m_anim.SetTrigger("Close");
        m_timerStarted = false;
    }
    /// <summary>
    /// Same steps as Succeed but reports a failure; Update calls it when the contract time runs
    /// out.
    /// </summary>
    public void Fail()
    {
        m_manager.CompleteContract(false, _latestContract);
        CloseButtons();
        m_anim.SetTrigger("Close");
        m_timerStarted = false;
    }

    #region ContractButtons
    /// <summary>
    /// Shows the texts and the accept/decline buttons and starts a new expiration countdown.
    /// </summary>
    public void StartContractButtons()
    {
        m_contractRequirementsText.enabled = true;
        m_contractTimerText.enabled = true;
        m_contractMoneyText.enabled = true;

        m_contractButtons.SetActive(true);
        m_contractFinishButton.SetActive(false);

        m_expirationTimerObject.SetActive(true);
        m_countdown = CountdownTillContractExpires();
        StartCoroutine(m_countdown);
    }
    /// <summary>
    /// Swaps the accept/decline buttons for the finish button and stops the expiration countdown,
    /// so an accepted offer can no longer expire.
    /// </summary>
    public void AcceptButtons()
    {
        if (m_countdown != null) StopCoroutine(m_countdown);

        m_contractButtons.SetActive(false);
        m_contractFinishButton.SetActive(true);

        m_expirationTimerObject.SetActive(false);
    }
    /// <summary>
    /// Hides all contract texts and buttons and stops the expiration countdown; used at start and
    /// whenever a contract ends or is declined.
    /// </summary>
    public void CloseButtons()
    {
        if (m_countdown != null) StopCoroutine(m_countdown);
        m_contractRequirementsText.enabled = false;
        m_contractTimerText.enabled = false;
        m_contractMoneyText.enabled = false;

        m_contractButtons.SetActive(false);
        m_contractFinishButton.SetActive(false);
        m_expirationTimerObject.SetActive(false);


    }

    #endregion

    #region Buttons


    public void Accept()
    {
        AcceptButtons();
        m_timerStarted = true;
        // The contract timer starts from the contract's full time, in seconds.
        m_contractTime = _latestContract.contractTime;
        
    }
    /// <summary>
    /// Unlike Fail, this does not call CompleteContract; it only tells the manager that no contract
    /// is active.
    /// </summary>
    public void Decline()
    {
        CloseButtons();
        m_anim.SetTrigger("Close");
        m_manager.contractActive = false;
    }
    public void Deliver()
    {
        // Delivery goes ahead only when storage holds at least the required amount; otherwise
        // nothing changes and the contract stays open.
        if(StorageManager.Instance.GetAmount(_latestContract.requiredMechPart) >= _latestContract.requiredMechPartAmount)
        {
            StorageManager.Instance.RemoveAmountOfStorage(_latestContract.requiredMechPart, _latestContract.requiredMechPartAmount);
            m_timerStarted = false;

            Succeed();

            // Refreshes the sell tab's amount texts because parts were just removed from storage.
            SellTabUI.Instance.UpdateTextAmounts();
        }
        Debug.Log(StorageManager.Instance.GetAmount(_latestContract.requiredMechPart));
    }
    #endregion
}
