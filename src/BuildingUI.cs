/*
 * Connects the building menu to BuildingManager. Building buttons pick a prefab by index, tool
 * buttons pick a tool, and the fold button toggles the menu and building mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingUI : Singleton<BuildingUI>
{
    [SerializeField] private Button[] m_Buttons;
    [SerializeField] private GameObject[] m_Buildings;
    private bool m_FoldIn;
    private Animator m_Animator;

    private void Start()
    {
        BuildingManager.Instance.SetBuildingMode(true);
        m_Animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Indices past the end of m_Buildings are ignored.
    /// </summary>
    public void SelectBuilding(int _index)
    {
        if (_index < m_Buildings.Length)
        {
            BuildingManager.Instance.SetSelectedGameObject(m_Buildings[_index]);
        }
    }

    /// <summary>
    /// The int follows enum order: 0 Build, 1 Destroy, 2 Move, 3 None.
    /// </summary>
    public void SetTool(int _indexTool)
    {
        BuildingManager.Instance.SetTool((BuildingManager.BuildTool)_indexTool);
    }

    public void Fold()
    {
        m_FoldIn = !m_FoldIn;
        // Folding also resets the tool to None, which discards any preview.
        m_Animator.SetBool("Fold", m_FoldIn);
        BuildingManager.Instance.TurnOffOrOn();
        BuildingManager.Instance.SetTool(BuildingManager.BuildTool.None);
    }

    public void HideOrShowButtons(BuildingTypes[] _types, bool _boolean)
    {
        foreach (BuildingTypes _type in _types)
        {
            // Button i is matched with prefab i, so both arrays must line up index for index.
            for (int i = 0; i < m_Buttons.Length; i++)
            {
                if (m_Buildings[i].GetComponent<Building>().BuildingType == _type)
                {
                    m_Buttons[i].interactable = _boolean;
                }
            }
        }
    }

    public bool CheckIfALLActive()
    {
        foreach (Button _button in m_Buttons)
        {
            if (!_button.interactable)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsOverUI()
    {
        return EventSystem.current.IsPointerOverGameObject();
    }
}
