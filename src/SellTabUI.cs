/*
 * The sell tab UI keeps a local copy of stored part counts and sells or assembles parts through
 * StorageManager and EconomyManager. It subscribes check methods to
 * StorageManager.OnStorageUpdate, which refresh _amountParts, the part checkboxes and the amount
 * texts. After a sale it raises its own OnSell event, so storage, the amount texts and a coin
 * sound all update. Each frame it reads the sell amount from the slider and refreshes the price
 * texts. ItemSell pays once per unit and then removes that many units from storage; storeMech
 * turns one head, arm and leg into one full mech.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class SellTabUI : Singleton<SellTabUI>, ToolTipCheck
{
    [SerializeField] private GameObject menuTrans;
    [Header("Menu Move")]
    private bool menuStatus = true;
    [SerializeField] TMP_Text moveText;

    [Header("Part amount")]
    float[] _amountParts = new float[5];
    [Header("Slider/Amount To sell")]
    [SerializeField] Slider amountSlider;
    [SerializeField] TMP_Text sliderAmountText;
    /// <summary>
    /// The slider value as a float is used for the checks and the payment loop, and its int copy is
    /// used for the storage removal.
    /// </summary>
    float _amountSell;
    int i_amountSell;
    
    [Header("Price Texts")]
    [SerializeField] TMP_Text mech_price;
    [SerializeField] TMP_Text head_price;
    [SerializeField] TMP_Text arm_price;
    [SerializeField] TMP_Text leg_price;

    [Header("Amounts")]
    [SerializeField] TMP_Text m_FullMechAmount;
    [SerializeField] TMP_Text m_HeadAmount;
    [SerializeField] TMP_Text m_ArmAmount;
    [SerializeField] TMP_Text m_LegAmount;

    [Header("CheckBoxes")]
    [SerializeField] Toggle _headBox;
    [SerializeField] Toggle _ArmBox;
    [SerializeField] Toggle _LegBox;

    [Header("Audio Settings")]
    [SerializeField] private AudioClip[] m_CoinSounds;
    private EconomyManager _economyManager;

    //Events
    public event SellTabTask OnSell;

    public delegate void SellTabTask();

    bool ActivatedOnce = false;

    void Start()
    {

        _economyManager = FindObjectOfType<EconomyManager>();
        StorageManager.Instance.OnStorageUpdate += _HeadCheck;
        StorageManager.Instance.OnStorageUpdate += _MechCheck;
        StorageManager.Instance.OnStorageUpdate += _ArmCheck;
        StorageManager.Instance.OnStorageUpdate += _LegCheck;
        StorageManager.Instance.OnStorageUpdate += UpdateTextAmounts;

        // Handlers run in the order they are added: storages refresh first, then the texts update,
        // then a coin sound plays.
        OnSell += StorageManager.Instance.UpdateStorages;
        OnSell += UpdateTextAmounts;
        OnSell += PlayRandomCoinSound;


        // menuStatus starts true, so this first call hides the tab; it also sets ActivatedOnce,
        // which the next line clears so this start-up call does not meet the tutorial check.
        movetab();

        ActivatedOnce = false;

        // Tutorial tip 6 reads ThreshHoldCheck, which turns true after the tab is toggled again.
        Tutorial.Instance.GetTips[6].Checker = this;
    }

    // Update is called once per frame
    void Update()
    {
        _amountSell = amountSlider.value;
        sliderAmountText.text = "Selling: " + _amountSell.ToString();
        // Truncated toward zero, e.g. 3.9 becomes 3.
        i_amountSell = (int)_amountSell;
        textPriceUpdate();
        debugInputs();
    }

    void debugInputs()
    {
        if (Input.GetKeyDown(KeyCode.B))
        {
            // Debug key that raises only the local counts, so storage and the amount texts are not
            // changed.
            _amountParts[(int)ItemTypes.robotArm]++;
            _amountParts[(int)ItemTypes.robotHead]++;
            _amountParts[4]++;
        }
    }

    void textPriceUpdate()
    {
        mech_price.text = _economyManager.mech_value.ToString();
        head_price.text = _economyManager.head_Value.ToString();
        arm_price.text = _economyManager.arm_Value.ToString();
        leg_price.text = _economyManager.leg_Value.ToString();
    }

    public void UpdateTextAmounts()
    {
        m_FullMechAmount.text = StorageManager.Instance.GetAmount(ItemTypes.fullMech).ToString();
        m_HeadAmount.text = StorageManager.Instance.GetAmount(ItemTypes.robotHead).ToString();
        m_ArmAmount.text = StorageManager.Instance.GetAmount(ItemTypes.robotArm).ToString();
        m_LegAmount.text = StorageManager.Instance.GetAmount(ItemTypes.robotLeg).ToString();
    }

    /// <summary>
    /// The int is cast to ItemTypes; values outside the four listed cases do nothing.
    /// </summary>
    public void ItemSell(int enumIndex)
    {
        try
        {
            switch ((ItemTypes)enumIndex)
            {
                case ItemTypes.robotHead:
                    // Sells only when the local count is positive and at least the slider amount;
                    // with 0 selected the check passes, but the loop pays nothing and OnSell still
                    // fires.
                    if (_amountParts[(int)ItemTypes.robotHead] > 0 && _amountParts[(int)ItemTypes.robotHead] >= _amountSell)
                    {
                        // One EconomyManager sale call per unit, so the price is applied per unit.
                        for (int i = 0; i < _amountSell; i++)
                        {
                            _economyManager.SellHead();
                        }
                        // Storage is reduced after paying, and OnSell then refreshes storages and
                        // texts.
                        StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotHead, i_amountSell);
                        OnSell?.Invoke();
                    }

                    break;

                case ItemTypes.robotLeg:
                    if (_amountParts[(int)ItemTypes.robotLeg] > 0 && _amountParts[(int)ItemTypes.robotLeg] >= _amountSell)
                    {
                        for (int i = 0; i < _amountSell; i++)
                        {
                            _economyManager.SellLeg();
                        }
                        StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotLeg, i_amountSell);
                        OnSell?.Invoke();
                    }

                    break;

                case ItemTypes.robotArm:
                    if (_amountParts[(int)ItemTypes.robotArm] > 0 && _amountParts[(int)ItemTypes.robotArm] >= _amountSell)
                    {
                        for (int i = 0; i < _amountSell; i++)
                        {
                            _economyManager.SellArm();
                        }
                        StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotArm, i_amountSell);
                        OnSell?.Invoke();
                    }
                    break;

                case ItemTypes.fullMech:
                    if (_amountParts[(int)ItemTypes.fullMech] > 0 && _amountParts[(int)ItemTypes.fullMech] >= _amountSell)
                    {
                        for (int i = 0; i < _amountSell; i++)
                        {
                            _economyManager.SellMech();
                        }
                        StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.fullMech, i_amountSell);
                        OnSell?.Invoke();
                    }
                    break;
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and swallowed, so the sale attempt just ends without
            // rethrowing.
            Debug.Log(e);
        }
        
    }

    public void storeMech()
    {
        // Returns without assembling unless StorageManager reports a storage for full mechs.
        if (!StorageManager.Instance.IsStorageOfType(ItemTypes.fullMech)) return;
        // Needs at least one leg, arm and head, judged by the local counts last refreshed through
        // OnStorageUpdate.
        if (_amountParts[(int)ItemTypes.robotLeg] > 0 && _amountParts[(int)ItemTypes.robotArm] > 0 && _amountParts[(int)ItemTypes.robotHead] > 0)
        {
            // The mech is added before the parts are removed, and the storages and texts are
            // refreshed afterwards.
            StorageManager.Instance.AddToStorages(ItemTypes.fullMech, 1);
            StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotArm, 1);
            StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotLeg, 1);
            StorageManager.Instance.RemoveAmountOfStorage(ItemTypes.robotHead, 1);

            StorageManager.Instance.UpdateStorages();
            UpdateTextAmounts();

        }
    }

    public void movetab()
    {
        // Flips visibility on each call; the two ifs exclude each other, so exactly one SetActive
        // runs.
        menuStatus = !menuStatus;
        if (menuStatus)
        {
            menuTrans.SetActive(true);
        }
        if (!menuStatus)
        {
            menuTrans.SetActive(false);
        }
        ActivatedOnce = true;
    }
    void _HeadCheck()
    {
        // Copies the stored head count and ticks the head checkbox when any heads are stored;
        // _ArmCheck and _LegCheck do the same for their parts.
        _amountParts[(int)ItemTypes.robotHead] = StorageManager.Instance.GetAmount(ItemTypes.robotHead);

        if (_amountParts[(int)ItemTypes.robotHead] > 0)
        {
            _headBox.isOn = true;
        }
        else
        {
            _headBox.isOn = false;
        }
    }
    void _MechCheck()
    {
        // Full mechs have no checkbox; only the count that ItemSell checks is kept.
        _amountParts[(int)ItemTypes.fullMech] = StorageManager.Instance.GetAmount(ItemTypes.fullMech);
    }
    void PlayRandomCoinSound()
    {
        // With ints, Random.Range excludes the upper bound, so every index in the clip array can
        // be picked.
        int _randomindex = UnityEngine.Random.Range(0, m_CoinSounds.Length);

        AudioPlayInfo _playInfo = new AudioPlayInfo()
        {
            Clip = m_CoinSounds[_randomindex],
            Pitch = 1,
            Priorty = 1,
            Volume = 0.7f,
        };
        AudioManager.Instance.PlaySound(_playInfo, Vector3.zero);
    }
    void _ArmCheck()
    {
        _amountParts[(int)ItemTypes.robotArm] = StorageManager.Instance.GetAmount(ItemTypes.robotArm);

        if (_amountParts[(int)ItemTypes.robotArm] > 0)
        {
            _ArmBox.isOn = true;
        }
        else
        {
            _ArmBox.isOn = false;
        }
    }
    void _LegCheck()
    {
        _amountParts[(int)ItemTypes.robotLeg] = StorageManager.Instance.GetAmount(ItemTypes.robotLeg);

        if (_amountParts[(int)ItemTypes.robotLeg] > 0)
        {
            _LegBox.isOn = true;
        }
        else
        {
            _LegBox.isOn = false;
        }
    }

    /// <summary>
    /// True after any movetab call that follows Start.
    /// </summary>
    public bool ThreshHoldCheck()
    {
        return ActivatedOnce;
    }
}
