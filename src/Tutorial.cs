using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the tips of the ToolTips asset one at a time while the tooltip toggle is on; each passes
/// when its check holds and unlocks its building buttons once it shows or passes.
/// </summary>
public class Tutorial : Singleton<Tutorial>
{
    #region SerializedFields
    [SerializeField] private ToolTips m_ToolTips;
    [SerializeField] private TextMeshProUGUI m_TipText;
    #endregion

    #region PublicFields
    public List<InfoTip> GetTips { get; private set; }
    public bool InTutorial { get; private set; } = true;
    #endregion

    #region Methods
    /// <summary>
    /// Called by BuildingManager in Awake, so the checkers can hook onto the tips
    /// </summary>
    public void LoadToolTips()
    {
        GetTips = m_ToolTips.TOOLTIPS;
        BuildingManager.Instance.SetCheckes();
    }

    private void Start()
    {
        foreach (InfoTip _tip in GetTips)
        {
            BuildingUI.Instance.HideOrShowButtons(_tip.UnlockBuildings, false);
        }
    }

    private void Update()
    {
        InfoTip _currentTip = GetTips.Find(_tip => !_tip.IsChecked());
        InTutorial = PauzeMenu.Instance.ToolTipOn() && _currentTip != null;

        if (InTutorial)
        {
            m_TipText.text = _currentTip.Text;
            foreach (InfoTip _tip in GetTips.FindAll(_tip => _tip == _currentTip || _tip.IsChecked()))
            {
                BuildingUI.Instance.HideOrShowButtons(_tip.UnlockBuildings, true);
            }
        }
        else
        {
            m_TipText.text = "";
            if (!BuildingUI.Instance.CheckIfALLActive())
            {
                BuildingUI.Instance.HideOrShowButtons((BuildingTypes[])System.Enum.GetValues(typeof(BuildingTypes)), true);
            }
        }
    }
    #endregion
}
