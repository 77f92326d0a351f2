/*
 * Shows the player's money from EconomyManager and animates the shown value one unit at a time
 * toward the real balance. It also shows a running change figure and a tax countdown. UpdateMoney
 * and UpdateMoneyPerSecond start as coroutines in Start and share m_currentMoney, the value
 * currently on screen. StartTaxTimer counts down once per second with a gradient colour and, at
 * the end, deducts TaxManager's total tax from the balance.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MoneyUIScript : Singleton<MoneyUIScript>
{
    [Header("Text Settings")]
    [SerializeField] private float m_moneyUpdateTime;
    [SerializeField]
    private float m_moneyIncreaseTime = .005f;
    [SerializeField]
    private float m_moneyPerMinuteUpdateTime = 1;

    [Header("Manual Settings")]
    [SerializeField] private TextMeshProUGUI m_moneyAmount;
    [SerializeField] private TextMeshProUGUI m_moneyAmountPerMinute;
    [SerializeField] private TextMeshProUGUI m_TaxTimer;
    [SerializeField] private TextMeshProUGUI m_TaxAmountText;
    [SerializeField] private Gradient m_TaxGradient;
    EconomyManager m_manager;

    /// <summary>
    /// Money value currently on screen; lags behind EconomyManager.m_Money while the animation
    /// runs.
    /// </summary>
    int m_currentMoney;

    public bool TaxTimerActive { get; private set; } = false;
    void Start()
    {
        m_manager = EconomyManager.instance;
        StartCoroutine(UpdateMoney());
        StartCoroutine(UpdateMoneyPerSecond());
    }

    IEnumerator UpdateMoney()
    {
        // The text starts at the real balance, but m_currentMoney starts at 0, so a nonzero
        // balance is counted up from 0 right away.
        UpdateMoneyText(m_moneyAmount, m_manager.m_Money);
        while (gameObject.activeSelf)
        {
            if (m_currentMoney != m_manager.m_Money)
            {
                // Steps by one unit per m_moneyIncreaseTime; e.g. a change of 200 at the default
                // 0.005 s takes at least one second, and longer when frames are slower than the
                // wait.
                while (m_currentMoney != m_manager.m_Money)
                {
                    if (m_currentMoney < m_manager.m_Money)
                    {
                        m_currentMoney++;
                    }
                    if (m_currentMoney > m_manager.m_Money)
                    {
                        m_currentMoney--;
                    }
                    UpdateMoneyText(m_moneyAmount, m_currentMoney);
                    yield return new WaitForSeconds(m_moneyIncreaseTime);
                }
            }
            yield return new WaitForSeconds(m_moneyUpdateTime);
        }
    }

    public void StartTaxTimer(float _time)
    {
        StartCoroutine(StartTaxTimerUi(_time));
    }

    private IEnumerator StartTaxTimerUi(float _time)
    {
        TaxTimerActive = true;
        // A fractional time is cut to a whole number for the count, e.g. 10.7 counts down from 10
        // to 1.
        for (int i = (int)_time; i > 0; i--)
        {
            // i / _time falls from 1 toward 0, e.g. with 10 seconds the gradient is read at 1.0,
            // 0.9, … 0.1.
            m_TaxTimer.color = m_TaxGradient.Evaluate(i / _time);
            m_TaxTimer.text = i.ToString();
            yield return new WaitForSeconds(1);
        }
        // The tax total is truncated to an int before it is deducted.
        EconomyManager.instance.DecreaseMoney((int)TaxManager.Instance.TaxAmountTotal);
        TaxTimerActive = false;
    }

    IEnumerator UpdateMoneyPerSecond()
    {
        while (gameObject.activeSelf)
        {
            // The gap between the real balance and the shown value, divided by 60 with integer
            // division, so gaps under 60 show $0; e.g. a gap of 150 shows +$2.
            int _changesPerSeconds = (m_manager.m_Money - m_currentMoney) / 60;
            if (_changesPerSeconds > 0)
            {
                m_moneyAmountPerMinute.text = string.Format("+${0}", _changesPerSeconds);
                m_moneyAmountPerMinute.color = Color.green;
            }
            else if (_changesPerSeconds < 0)
            {
                // The value is negated so the minus sign is written before the dollar sign.
                m_moneyAmountPerMinute.text = string.Format("-${0}", -_changesPerSeconds);
                m_moneyAmountPerMinute.color = Color.red;
            }
            if (_changesPerSeconds == 0)
            {
                m_moneyAmountPerMinute.text = string.Format("${0}", _changesPerSeconds);
                m_moneyAmountPerMinute.color = Color.white;
            }
            yield return new WaitForSeconds(m_moneyPerMinuteUpdateTime);
        }
    }

    public void UpdateTaxAmount(int amount)
    {
        m_TaxAmountText.text = amount.ToString();
    }
    void UpdateMoneyText(TextMeshProUGUI _txt, int _amount)
    {
        _txt.text = string.Format("${0}", _amount);
    }
}
