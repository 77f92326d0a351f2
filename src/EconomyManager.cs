/*
 * Holds the player's money and a market value for each part type: arm, leg, head and full mech.
 * Selling a part first lowers that type's value, then adds the lowered value to money and raises
 * the other three types. Failed contracts lower a value through the same Decrease methods. Update
 * clamps every value each frame to min_value..max_value, and the mech range is five times as wide.
 */
using UnityEngine;
public class EconomyManager : MonoBehaviour
{

    public static EconomyManager instance;

    [SerializeField]
    public int arm_Value = 10;
    [SerializeField]
    public int leg_Value = 10;
    [SerializeField]
    public int head_Value = 10;
    [SerializeField]
    public int mech_value = 50;
    /// <summary>
    /// Of the drop and increase settings, only min_Value_Drop and min_Value_Increase are read here;
    /// the drop is added, so a negative value lowers prices.
    /// </summary>
    [SerializeField]
    public int min_Value_Drop = -1;
    [SerializeField]
    public int max_Value_Drop = -2;
    [SerializeField]
    public int min_Value_Increase = 1;
    [SerializeField]
    public int max_Value_Increase = 2;
    [SerializeField]
    public int min_value = 1;
    [SerializeField]
    public int max_value = 20;

    public int m_Start_Funds = 1000;

    public int m_Money;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Money is set in Start, so changes made before Start are overwritten.
        m_Money = m_Start_Funds;
    }
    void Update()
    {
        // The Increase methods do not clamp, so a value above max_value stays there until the next
        // Update.
        arm_Value = Mathf.Clamp(arm_Value, min_value, max_value);
        leg_Value = Mathf.Clamp(leg_Value, min_value, max_value);
        head_Value = Mathf.Clamp(head_Value, min_value, max_value);
        mech_value = Mathf.Clamp(mech_value, min_value * 5, max_value * 5);
    }

    #region Money Management

    public void IncreaseMoney(int amount)
    {
        m_Money = m_Money + amount;
    }
    public void DecreaseMoney(int amount)
    {
        m_Money = m_Money - amount;
    }

    #endregion

    #region Value Management

    public void DecreaseArmValue()
    {
        arm_Value += min_Value_Drop;
        // The lower clamp here is 1, not min_value.
        arm_Value = Mathf.Clamp(arm_Value, 1, max_value);
    }

    public void DecreaseLegValue()
    {
        leg_Value += min_Value_Drop;
        leg_Value = Mathf.Clamp(leg_Value, 1, max_value);
    }

    public void DecreaseHeadValue()
    {
        head_Value += min_Value_Drop;
        head_Value = Mathf.Clamp(head_Value, 1, max_value);
    }
    public void DecreaseMechValue()
    {
        // With min_Value_Drop at -1 the mech value falls by 5 per call, matching its five-times
        // range.
        mech_value += min_Value_Drop * 5;
        mech_value = Mathf.Clamp(mech_value, 1, max_value * 5);
    }

    public void IncreaseArmValue()
    {
        arm_Value += min_Value_Increase;
    }
    public void IncreaseLegValue()
    {
        leg_Value += min_Value_Increase;
    }

    public void IncreaseHeadValue()
    {
        head_Value += min_Value_Increase;
    }
    public void IncreaseMechValue()
    {
        mech_value += min_Value_Increase * 5;
    }
    #endregion

    #region Selling Mechparts

    /// <summary>
    /// Starting from all defaults, leg drops 10 to 9 and 9 is paid, then arm and head become 11 and
    /// mech 55.
    /// </summary>
    public void SellLeg()
    {
        DecreaseLegValue();
        IncreaseMoney(leg_Value);
        IncreaseArmValue();
        IncreaseHeadValue();
        IncreaseMechValue();
    }

    public void SellArm()
    {
        DecreaseArmValue();
        IncreaseMoney(arm_Value);
        IncreaseLegValue();
        IncreaseHeadValue();
        IncreaseMechValue();
    }

    public void SellHead()
    {
        DecreaseHeadValue();
        IncreaseMoney(head_Value);
        IncreaseArmValue();
        IncreaseLegValue();
        IncreaseMechValue();
    }
    public void SellMech()
    {
        DecreaseMechValue();
        IncreaseMoney(mech_value);
        IncreaseArmValue();
        IncreaseLegValue();
        IncreaseHeadValue();
    }

    #endregion
}
