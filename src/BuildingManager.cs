/*
 * Drives the player's build, destroy and move tools on the grid. OnHover records the tile under
 * the cursor and moves the selection box and any held building over it. A left click inside grid
 * range sends that tile to Select, which acts by the current tool and then raises GridChanged.
 * Building costs Price unless GodMode is on, destroying refunds it, and moving takes one click to
 * lift and one to drop. R cycles the facing used for previews and placements. Tooltip progress
 * goes to a BuildingManagerChecker, which exists only once SetCheckes has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
    //singleton implementation
    public static BuildingManager Instance;

    //inspector
    [SerializeField] private bool GodMode;

    //Selection
    private BuildTool m_CurrentBuidingTool;

    /// <summary>
    /// Raised after every handled click with the clicked tile, whatever the tool did.
    /// </summary>
    public event System.EventHandler<GridData> GridChanged;

    [SerializeField] private GameObject m_SelectionBox;

    /// <summary>
    /// The preview instance in Build mode, or the lifted building in Move mode.
    /// </summary>
    private GameObject m_SelectedBuilding;
    private GridData m_CurrentGridData;
    private GridData m_PreviousGridData;
    /// <summary>
    /// True between the lifting click and the dropping click of the Move tool.
    /// </summary>
    private bool IsLifting;
    public List<Building> BuildBuildings { get; private set; }

    public bool BuildingOn { get; private set; }

    //building rotation
    public enum BuildTool
    {
        Build,
        Destroy,
        Move,
        None,
    }

    /// <summary>
    /// Order matters here: CheckRotation steps through these values by index and wraps after Left.
    /// </summary>
    private enum Directions
    {
        forward,
        Right,
        Backward,
        Left
    }

    private Directions m_CurrentFacingDirection;

    private Dictionary<Directions, Vector3> m_DirectionValues;

    private BuildingManagerChecker BuildingManagerChecker;

    [Header("Audio Settings")]
    [SerializeField] private AudioClip[] m_BuildingAudios;

    /// <summary>
    /// Records tutorial progress for the chosen tool, then changes tool. BuildingManagerChecker
    /// must already exist, so SetCheckes has to run first.
    /// </summary>
    public void SetTool(BuildTool _tool)
    {
        switch (_tool)
        {
            case BuildTool.Build:
                BuildingManagerChecker.Check(BuildingManagerChecker.ToolTipCheckingTypes.BuildToolCheck, true);
                break;

            case BuildTool.Destroy:
                BuildingManagerChecker.Check(BuildingManagerChecker.ToolTipCheckingTypes.DestoryToolCheck, true);
                break;

            case BuildTool.Move:
                BuildingManagerChecker.Check(BuildingManagerChecker.ToolTipCheckingTypes.MoveToolCheck, true);
                break;

            case BuildTool.None:
                break;
        }

        // Leaving Move while holding a building puts it back through Place with m_PreviousGridData
        // and the current facing instead of destroying it. Place falls back to the building's own
        // PreviousData when given null.
        if (m_CurrentBuidingTool == BuildTool.Move && m_SelectedBuilding != null)
        {
            if (_tool == BuildTool.Destroy || _tool == BuildTool.Build || _tool == BuildTool.None)
            {
                if (m_SelectedBuilding.GetComponent<Building>().AlreadyBuild || m_SelectedBuilding.GetComponent<Building>().IsLifiting)
                {
                    m_SelectedBuilding.GetComponent<Building>().Place(m_PreviousGridData, m_DirectionValues[m_CurrentFacingDirection]);
                    m_SelectedBuilding = null;
                    IsLifting = false;
                    m_CurrentBuidingTool = _tool;
                    return;
                }
            }
        }

        // Any other held object is a preview, so it is discarded.
        if (m_SelectedBuilding != null)
        {
            Destroy(m_SelectedBuilding);
            m_SelectedBuilding = null;
        }

        m_CurrentBuidingTool = _tool;
    }

    /// <summary>
    /// Ignored while building mode is off, so m_CurrentGridData keeps the last hovered tile.
    /// </summary>
    public void OnHover(GridData _data)
    {
        if (!BuildingOn)
        {
            return;
        }

        m_SelectionBox.transform.position = _data.pos;
        if (m_SelectedBuilding != null)
        {
            m_SelectedBuilding.transform.position = _data.pos + new Vector3(0, 0.5f, 0);
        }
        m_CurrentGridData = _data;
    }

    /// <summary>
    /// A second instance removes only this component, not its GameObject. Tooltips are loaded here
    /// so that the checker built later can read them.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this);
        }

        Tutorial.Instance.LoadToolTips();
        BuildBuildings = new List<Building>();
    }

    public void SetBuildingMode(bool _bool)
    {
        BuildingOn = _bool;
    }

    /// <summary>
    /// Only the Build tool accepts a preview. The prefab is instantiated, turned to the current
    /// facing, and PreLoad runs on it. This needs Start to have filled m_DirectionValues.
    /// </summary>
    public void SetSelectedGameObject(GameObject obj)
    {
        if (m_CurrentBuidingTool != BuildTool.Build)
        {
            return;
        }

        if (m_SelectedBuilding != null)
        {
            Destroy(m_SelectedBuilding);
        }

        m_SelectedBuilding = Instantiate(obj);
        m_SelectedBuilding.transform.LookAt(m_SelectedBuilding.transform.position + m_DirectionValues[m_CurrentFacingDirection]);
        m_SelectedBuilding.GetComponent<Building>().PreLoad();
        BuildingManagerChecker.Check(BuildingManagerChecker.ToolTipCheckingTypes.BuildingSytemCheck, true);
    }

    public void TurnOffOrOn()
    {
        BuildingOn = !BuildingOn;
    }

    private void Start()
    {
        SetDirectionValues();
        m_CurrentFacingDirection = Directions.forward;
        BuildBuildings = new List<Building>();
    }

    private void Update()
    {
        CheckRotation();

        // Select gets the tile last sent to OnHover, not a tile taken from this click.
        if (Input.GetMouseButtonDown(0) && !GridManager.Instance.isNotInGridRange(GridManager.Instance.getMousePoint()))
        {
            Select(m_CurrentGridData);
        }

        // With building mode off, the tool is forced to None and the selection box is hidden every
        // frame.
        if (!BuildingOn)
        {
            m_CurrentBuidingTool = BuildTool.None;

            if (m_SelectionBox.activeSelf)
            {
                m_SelectionBox.SetActive(false);
            }
        }
        else if (!m_SelectionBox.activeSelf)
        {
            m_SelectionBox.SetActive(true);
        }
    }

    private void Select(GridData _data)
    {
        if (BuildingUI.Instance.IsOverUI())
        {
            return;
        }

        switch (m_CurrentBuidingTool)
        {
            case BuildTool.Build:
                Build(_data);
                break;

            case BuildTool.Destroy:
                DestroyBuilding(_data);
                break;

            case BuildTool.Move:
                MoveBuilding(_data);
                break;
        }
        GridChanged?.Invoke(this, _data);
    }

    /// <summary>
    /// Returns quietly when there is no preview or no tile, and logs when the tile is taken.
    /// </summary>
    private void Build(GridData _data)
    {
        if (m_SelectedBuilding == null)
        {
            return;
        }
        else if (_data == null)
        {
            return;
        }
        else if (_data.buildingobject != null)
        {
            Debug.Log("Can't place building on Tile:[" + _data.pos + "]");
            return;
        }

        Building _building = m_SelectedBuilding.GetComponent<Building>();
        // The building is affordable when Price is at most the current money. With 50 money, a
        // Price of 50 passes and leaves 0.
        if (_building.Price <= EconomyManager.instance.m_Money || GodMode)
        {
            if (!GodMode)
            {
                EconomyManager.instance.m_Money -= _building.Price;
            }
            // A copy of the preview is placed, so the preview stays selected for more placements.
            Building _newBuilding = Instantiate(m_SelectedBuilding).GetComponent<Building>();
            _newBuilding.Place(_data, m_DirectionValues[m_CurrentFacingDirection]);
            BuildBuildings.Add(_newBuilding);
            MoneyUIScript.Instance.UpdateTaxAmount((int)TaxManager.Instance.TaxAmountTotal);

            // Every clip in m_BuildingAudios is played at the tile.
            foreach (AudioClip _clip in m_BuildingAudios)
            {
                AudioPlayInfo _audio = new AudioPlayInfo() { Clip = _clip, Pitch = 1, Priorty = 1, Volume = 0.8f };
                AudioManager.Instance.PlaySound(_audio, _data.pos);
            }            

            DataManager.Instance.SpawnBuildEffect(_data.pos + new Vector3(0, 0.5f, 0));
        }
    }

    /// <summary>
    /// Refunds the full Price, lets the building detach from its neighbours, then deactivates and
    /// destroys it.
    /// </summary>
    private void DestroyBuilding(GridData _data)
    {
        if (_data.buildingobject == null)
        {
            Debug.Log("Tile:[" + _data.pos + "] is empty can't destroy");
            return;
        }

        Building _building = _data.buildingobject.GetComponent<Building>();
        BuildBuildings.Remove(_building);
        EconomyManager.instance.m_Money += _building.Price;
        _building.DestroyBuilding();
        _building.gameObject.SetActive(false);
        BuildBuildings.Remove(_building);
        MoneyUIScript.Instance.UpdateTaxAmount((int)TaxManager.Instance.TaxAmountTotal);
        Destroy(_building.gameObject);
    }

    /// <summary>
    /// The first click on a filled tile lifts that building and empties the tile. A later click
    /// drops it only on an empty tile; otherwise it stays held.
    /// </summary>
    private void MoveBuilding(GridData _data)
    {
        if (_data == null)
        {
            return;
        }

        if (_data.buildingobject == null && !IsLifting)
        {
            Debug.Log("Tile:[" + _data.pos + "] is empty can't select");
            return;
        }

        Building _building = null;
        if (!IsLifting)
        {
            _building = _data.buildingobject.GetComponent<Building>();
            _building.LiftUp(_data);
            m_SelectedBuilding = _building.gameObject;
            IsLifting = true;
            _data.buildingobject = null;
            return;
        }

        if (_data.buildingobject == null && m_SelectedBuilding != null)
        {
            _building = m_SelectedBuilding.GetComponent<Building>();
            _building.Place(_data, m_DirectionValues[m_CurrentFacingDirection]);
            m_SelectedBuilding = null;
            IsLifting = false;
        }
    }

    private void CheckRotation()
    {
        if (Input.GetKeyDown(KeyCode.R))
        {
            BuildingManagerChecker.Check(BuildingManagerChecker.ToolTipCheckingTypes.RotationCheck, true);

            // Steps one quarter turn. Left is index 3, plus one gives 4, which is past Left, so it
            // wraps to 0, forward.
            int _index = (int)m_CurrentFacingDirection;
            _index++;
            if (_index > (int)Directions.Left)
            {
                _index = 0;
            }
            m_CurrentFacingDirection = (Directions)_index;

            if (m_SelectedBuilding != null)
            {
                m_SelectedBuilding.transform.LookAt(m_SelectedBuilding.transform.position + m_DirectionValues[m_CurrentFacingDirection]);
            }
        }
    }

    /// <summary>
    /// stores the direction values in a dictionary
    /// </summary>
    private void SetDirectionValues()
    {
        // Maps each direction to a unit world vector, used for LookAt and stored as
        // Building.FacingdDiretion.
        m_DirectionValues = new Dictionary<Directions, Vector3>
            {
                { Directions.forward, Vector3.forward},
                { Directions.Backward, Vector3.back},
                { Directions.Left, Vector3.left},
                { Directions.Right, Vector3.right},
            };
    }

    /// <summary>
    /// The checker reads Tutorial tips, so LoadToolTips in Awake must come before this call.
    /// </summary>
    public void SetCheckes()
    {
        BuildingManagerChecker = new BuildingManagerChecker();
    }
}
