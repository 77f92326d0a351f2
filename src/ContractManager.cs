/*
 * Contract holds a required part type, an amount, a time and a reward. ContractManager hands a
 * randomly chosen Contract to ContractUI. A coroutine waits for the tutorial to end and then for
 * m_contractEventTime seconds, and while no contract is active it spawns one with an
 * m_contractEventChance percent chance. CompleteContract is called with the outcome. On success it
 * pays the reward. On failure it charges a quarter of the reward and lowers the market value of
 * the required part type. In both cases it clears contractActive so the timer can roll again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Contract
{
    public ItemTypes requiredMechPart;

    public int requiredMechPartAmount;

    public float contractTime;


    public int moneyEarned;

    public Contract(ItemTypes _requiredMechPart, int _requiredMechPartAmount, float _contractTime, int _moneyEarned)
    {
        requiredMechPart = _requiredMechPart;
        requiredMechPartAmount = _requiredMechPartAmount;
        contractTime = _contractTime;
        moneyEarned = _moneyEarned;
    }
}

public class ContractManager : MonoBehaviour
{
    public static ContractManager instance;

    // Spawn chance in percentage
    [Header("Variable settings")]
    [SerializeField]
    private int m_contractEventChance = 10;
    [SerializeField]
    private float m_contractEventTime = 60;
    [SerializeField]
    public int contractExpirationTime = 10;


    [Header("Contract Specific Settings")]
    [SerializeField]
    private List<Contract> m_Contracts = new List<Contract>();

    [HideInInspector]
    public bool contractActive = false;

    private ContractUI m_ui;
    private EconomyManager m_economy;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_ui = ContractUI.instance;
        m_economy = EconomyManager.instance;

        // Reseeds Unity's random generator from the system tick count.
        Random.seed = System.Environment.TickCount;
        StartCoroutine(ContractSpawnTimer());
    }

    void SpawnContract()
    {
        contractActive = true;

        // The int overload of Random.Range excludes the max, so any index can be picked; with an
        // empty list it returns 0 and the indexing throws.
        m_ui.StartContract(m_Contracts[Random.Range(0, m_Contracts.Count)]);
    }

    public void CompleteContract(bool _succeeded, Contract _contract)
    {
        if (_succeeded)
        {
            m_economy.IncreaseMoney(_contract.moneyEarned);
        }
        else if(!_succeeded)
        {
            // Integer division, so a reward of 150 costs 37 on failure.
            m_economy.IncreaseMoney(-(_contract.moneyEarned / 4));

            switch (_contract.requiredMechPart)
            {
                case ItemTypes.robotLeg:
                    m_economy.DecreaseLegValue();
                    break;
                case ItemTypes.robotArm:
                    m_economy.DecreaseArmValue();
                    break;
                case ItemTypes.robotHead:
                    m_economy.DecreaseHeadValue();
                    break;
                case ItemTypes.fullMech:
                    m_economy.DecreaseMechValue();
                    break;
                default:
                    break;
            }
        }
        contractActive = false;
    }

    /// <summary>
    /// While a contract is active it polls once per second; otherwise it waits for the tutorial to
    /// end, then for the interval, then rolls.
    /// </summary>
    IEnumerator ContractSpawnTimer()
    {
        while (gameObject.activeSelf)
        {
            if (!contractActive)
            {
                yield return new WaitUntil(()=> !Tutorial.Instance.InTutorial);
                yield return new WaitForSeconds(m_contractEventTime);

                // A contract that became active during the wait ends the loop.
                if (contractActive)
                    break;

                if (Random.Range(0, 100) < m_contractEventChance)
                {
                    SpawnContract();
                }
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
        // Reached when the loop exits; a fresh copy of this coroutine keeps the spawning going.
        StartCoroutine(ContractSpawnTimer());

        yield break;
    }
}
