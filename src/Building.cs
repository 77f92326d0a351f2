/*
 * A grid building that records its tile, its facing and the neighbouring building it feeds items
 * into. Place stores the tile, moves and turns the object, then tells each adjacent building about
 * this one and this one about each of them, before raising OnBuild. LiftUp and DestroyBuilding
 * notify neighbours in the same way as the building detaches. A link forms only when a neighbour
 * sits on the tile this building faces, and SentObject passes items only along that link. The
 * empty virtual members are hooks for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building : MonoBehaviour
{
    public BuildingTypes BuildingType;
    public delegate void OnBuildTask(Building building);

    [HideInInspector] public bool IsLifiting;
    /// <summary>
    /// The building on the tile this one faces. It stays null until UpdateBuilding finds one, it is
    /// cleared on lift, and SentObject needs it set.
    /// </summary>
    protected Building ConnectedToBuilding;

    protected List<Building> Neighbours;
    public int Price;
    public int TaxPrice;
    public Vector3 SpawnOffset;

    public Vector3 FacingdDiretion { get; private set; }
    public GridData GridData { get; private set; }
    /// <summary>
    /// Tile held before the last LiftUp, which Place uses to return the building when it is given
    /// no tile.
    /// </summary>
    public GridData PreviousData { get; private set; }

    public bool AlreadyBuild { get; private set; }

    public event OnBuildTask OnBuild;

    /// <summary>
    /// places building on Gridtile and rotates him in given direction
    /// updates neigbouring buildings
    /// </summary>
    public void Place(GridData _data, Vector3 _dir)
    {
        // A null tile puts the building back on PreviousData with its old facing, or does nothing
        // if it was never placed.
        if (_data == null)
        {
            if (PreviousData != null)
            {
                Place(PreviousData, FacingdDiretion);
            }
            return;
        }

        Load();
        AlreadyBuild = true;
        // FacingdDiretion and GridData must be set before the neighbour loop, because
        // UpdateBuilding reads them for this building.
        FacingdDiretion = _dir;
        GridData = _data;
        IsLifiting = false;
        GridData[] _tempNeighbours = null;

        if (GridManager.Instance != null)
        {
            _tempNeighbours = GridManager.Instance.Getneighbours(_data.pos);
        }
        _data.buildingobject = gameObject;
        // Raised half a unit above the tile centre plus SpawnOffset. LookAt on position plus _dir
        // turns it, so _dir Vector3.left points the object toward negative x.
        transform.position = _data.pos + new Vector3(0, 0.5f, 0) + SpawnOffset;
        transform.LookAt(transform.position + _dir);

        //update neighbours with new neigbour (check if it can connect)
        if (_tempNeighbours != null)
        {
            foreach(GridData _neighbour in _tempNeighbours)
            {
                if (_neighbour != null && _neighbour.buildingobject)
                {
                    // Both sides are updated so that whichever of the two faces the other links to
                    // it.
                    _neighbour.buildingobject.GetComponent<Building>().UpdateBuilding(this);
                    UpdateBuilding(_neighbour.buildingobject.GetComponent<Building>());
                }
            }
        }

        // Neighbours is rebuilt from scratch and keeps only tiles that hold a building.
        SetNeigbours(_tempNeighbours);
        OnBuild?.Invoke(this);
    }

    private void SetNeigbours(GridData[] _datas)
    {
        Neighbours = new List<Building>();

        if (_datas != null)
        {
            foreach (GridData _data in _datas)
            {
                if (_data != null && _data.buildingobject != null)
                {
                    Neighbours.Add(_data.buildingobject.GetComponent<Building>());
                }
            }
        }
    }

    /// <summary>
    /// lifts building from Gridtile
    /// </summary>
    public void LiftUp(GridData _data)
    {
        ConnectedToBuilding = null;
        transform.position = _data.pos + new Vector3(0, 0.5f, 0);
        IsLifiting = true;

        // Neighbours are looked up from GridData, not _data, so the building must still be placed.
        // GridData is cleared only after the neighbours have been told.
        foreach(GridData _griddata in GridManager.Instance.Getneighbours(GridData.pos))
        {
            if(_griddata != null && _griddata.buildingobject != null)
            {
                Building _building = _griddata.buildingobject.GetComponent<Building>();
                _building.UpdateBuilding(this);
                _building.RemoveFromNeighbours(this);
            }
        }

        OnLift();
        PreviousData = GridData;
        GridData = null;
    }

    public virtual void PassObject()
    {
    }

    /// <summary>
    /// Hands the item to the linked building, so ConnectedToBuilding must be set.
    /// </summary>
    public void SentObject(GameObject item)
    {
        ConnectedToBuilding.ReceiveItem(item);
    }

    /// <summary>
    /// destorys building
    /// </summary>
    public void DestroyBuilding()
    {
        foreach (GridData _griddata in GridManager.Instance.Getneighbours(GridData.pos))
        {
            if (_griddata != null && _griddata.buildingobject != null)
            {
                Building _building = _griddata.buildingobject.GetComponent<Building>();
                _building.UpdateBuilding(this);
            }
        }

        OnDestroyBuilding();
    }

    protected virtual void OnDestroyBuilding()
    {
    }

    public virtual void UpdateBuilding(Building _newneighbour)
    {
        // The target tile is position plus facing. At (2,0,3) facing Vector3.right it is (3,0,3),
        // so only a neighbour at (3,0,3) becomes the link.
        Vector3 _buildingdir = GridData.pos + FacingdDiretion;

        if (_newneighbour.GridData.pos == _buildingdir)
        {
            ConnectedToBuilding = _newneighbour;
        }
    }

    public virtual void RemoveFromNeighbours(Building building)
    {
        if (ConnectedToBuilding)
        {
            // The link is cleared when the saved building and the leaving building both face the
            // same tile.
            Vector3 _savedbuildingdir = ConnectedToBuilding.GridData.pos + ConnectedToBuilding.FacingdDiretion;
            Vector3 _incomingbuildingdir = building.GridData.pos + building.FacingdDiretion;

            if (_savedbuildingdir == _incomingbuildingdir)
            {
                ConnectedToBuilding = null;
            }
        }
    }

    public virtual void ReceiveItem(GameObject item)
    {
    }

    public virtual bool AllowedToPassObject()
    {
        return true;
    }

    public virtual bool AllowedToPassObject(GameObject item)
    {
        return true;
    }

    public virtual void OnLift()
    {
    }

    public virtual void Load()
    {
    }

    public virtual void PreLoad()
    {
    }
}
