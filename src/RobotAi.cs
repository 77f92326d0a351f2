/*
 * A drone that collects items of its storage's type from conveyor belt ends and carries them back
 * to that storage on the grid. While the storage has room, Update runs a state machine in
 * WhatAmIDoing. In state 0 it finds a belt end holding a matching item and paths there. In state 1
 * it takes every matching item from that belt. In state 2 it paths to its storage and unloads.
 * Movement runs separately, lerping from one Path cell to the next. CalulatePath rebuilds Path
 * with A*, also when BuildingManager reports a change to a cell on the current path.
 * startupSettings must be called with myStorage set before Update runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotAi : MonoBehaviour
{
    /// <summary>
    /// The cell the drone counts as its position; every path search starts here.
    /// </summary>
    GridData CellWereIAm;

    [SerializeField] GridData[] Path = new GridData[0];

    bool running = false;

    [SerializeField] float moveSpeed = 3;
    int pathIndex = 0;

    float animtionTimer = 0;
    [SerializeField] GameObject[] ParticelEffect;
    [SerializeField] GameObject[] Wings;
    public Storage myStorage;
    /// <summary>
    /// Count of carried items per type, filled with zeros for every ItemTypes value in
    /// startupSettings.
    /// </summary>
    Dictionary<ItemTypes, int> itemsOnDrone;
    /// <summary>
    /// Takes the last free neighbour of the storage in Getneighbours order (+z, +x, -z, -x), or the
    /// storage's own cell if all are taken. It places the drone one unit above that cell and
    /// subscribes to grid changes.
    /// </summary>
    public void startupSettings()
    {
        foreach (GridData neighb in GridManager.Instance.Getneighbours(myStorage.transform.position))
        {
            if (neighb != null && neighb.buildingobject == null)
            {
                CellWereIAm = neighb;
            }
        }
        if (CellWereIAm == null)
        {
            Vector3Int gridCoord = GridManager.Instance.CoordToGridCoord(myStorage.transform.position);
            CellWereIAm = GridManager.Instance.theGrid[gridCoord.x, gridCoord.z];
        }

        transform.position = CellWereIAm.pos + Vector3Int.up;
        itemsOnDrone = new Dictionary<ItemTypes, int>();
        foreach(ItemTypes item in System.Enum.GetValues(typeof(ItemTypes)))
        {
            itemsOnDrone.Add(item, 0);
        }
        BuildingManager.Instance.GridChanged += RecalulatePath;
    }
    private void OnDestroy()
    {
        BuildingManager.Instance.GridChanged -= RecalulatePath;
    }
    /// <summary>
    /// Replans to the same Goal only when the changed cell is one of the cells on Path.
    /// </summary>
    private void RecalulatePath(object sender, GridData changedCell)
    {
        if (GotGoal)
        {
            foreach (GridData onepath in Path)
            {
                if (changedCell == onepath)
                {
                    GotGoal = gotoGrid(Goal);
                    break;
                }
            }
        }
        return;
    }
    [SerializeField] int WhatAmIDoing = 0;
    // Update is called once per frame
    GridData Goal;
    bool GotGoal = false;
    void Update()
    {
        // A full storage freezes the state machine, but the movement code below still runs.
        if(myStorage.AmountInStorage < myStorage.MaxStorage)
        {
            switch (WhatAmIDoing)
            {
                case (0):

                    //if !running check for items and go to them
                    if (!GotGoal)
                    {
                        getConvaryEnd();
                        break;
                    }
                    //if the path block gets deleted the gotgoal is stil true but resets here
                    if(Goal.buildingobject == null)
                    {
                        GotGoal = false;
                        break;
                    }

                    // if running drive to  belt/building
                    if (running)
                    {
                        break;
                    }
                    // if not running start takig item from belt
                    WhatAmIDoing = 1;
                    break;
                case (1):
                    //if got to end get item
                    GetitemFromBelt();
                    // Clearing GotGoal makes state 2 plan the trip to storage.
                    GotGoal = false;
                    WhatAmIDoing = 2;
                    break;

                case (2):
                    //if item get go to storage
                    // reset 
                    if (GotGoal)
                    {

                        if (Goal.buildingobject == null)
                        {
                            GotGoal = false;
                        }
                        if (!running)
                        {
                            PushItemtoStorage();
                            GotGoal = false;
                            running = false;
                            WhatAmIDoing = 0;
                        }
                    }
                    //if no item reset
                    else
                    {
                        // If the storage can't be reached, it falls back to state 0 with the
                        // carried counts still on the drone.
                        GetstorageToGoto();
                        if (!GotGoal)
                        {
                            WhatAmIDoing = 0;
                        }
                    }
                    break;
                default:
                    break;
            }

        }
        foreach (GameObject obj in Wings)
        {
            obj.transform.Rotate(Vector3.up, 5f);
        }

        // A path of 0 or 1 cells has no segment to move along.
        if (pathIndex + 1 >= Path.Length)
        {
            running = false;
        }
        if (!running)
        {
            foreach (GameObject obj in ParticelEffect)
            {
                obj.SetActive(false);
            }
            return;
        }
        foreach (GameObject obj in ParticelEffect)
        {
            obj.SetActive(true);
        }
        // Each segment takes 1/moveSpeed seconds, so at moveSpeed 3 the timer goes from 0 to 1 in
        // about 0.33 s.
        if (animtionTimer >= 1f)
        {
            // Stops after the last segment: with 5 cells the segments are 0→1, 1→2, 2→3, 3→4, and
            // then pathIndex is set to 4 so the check above keeps the drone halted.
            if (pathIndex > Path.Length - 3)
            {
                running = false;
                pathIndex = Path.Length - 1;
                return;
            }
            pathIndex++;
            animtionTimer = 0;
        }
        animtionTimer += Time.deltaTime * moveSpeed;
        if (animtionTimer > 1f)
        {
            animtionTimer = 1;
        }
        if (animtionTimer > 0.5f)
        {
            // The drone's cell switches halfway through a segment, so a replan starts from
            // whichever cell it is nearer.
            CellWereIAm = Path[pathIndex + 1];
        }
        Vector3 goToPos = Vector3.Lerp(Path[pathIndex].pos, Path[pathIndex + 1].pos, animtionTimer);
        transform.LookAt(goToPos + Vector3.up);
        transform.position = goToPos + Vector3.up;

    }
    


    void GetstorageToGoto()
    {
        // Targets the storage's own cell; the path ends beside it.
        Goal = myStorage.GridData;
        GotGoal = gotoGrid(Goal);
    }
    void getConvaryEnd()
    {

        if (GotGoal)
        {
            return;
        }
        // The first belt, in the manager's order, that is an end and holds an item of the
        // storage's type becomes the goal.
        foreach (ConveyerBelt belt in ItemManager.Instance.getConveyerBelts())
        {
            
            belt.CheckEnd();
            if (belt.End && belt.Item.Count > 0)
            {
                foreach (var obj in belt.Item)
                {
                    if (obj.GetComponent<Item>().myitemType == myStorage.TypeStorage)
                    {
                        Vector3Int gridCoord = GridManager.Instance.CoordToGridCoord(belt.transform.position);

                        Goal = GridManager.Instance.theGrid[gridCoord.x, gridCoord.z];
                        GotGoal = gotoGrid(Goal);
                        return;

                    }
                }
            }
        }
    }
    void GetitemFromBelt()
    {
        ConveyerBelt thebeltToRobot = Goal.buildingobject.GetComponent<ConveyerBelt>();
        // Runs backwards so that removing an entry does not skip the one after it; every matching
        // item is taken, not just one.
        for (int k = thebeltToRobot.Item.Count - 1; k >= 0; k--)
        {
            if(thebeltToRobot.Item[k].GetComponent<Item>().myitemType == myStorage.TypeStorage)
            {
                itemsOnDrone[thebeltToRobot.Item[k].GetComponent<Item>().myitemType]++;
                thebeltToRobot.Item[k].GetComponent<PoolableObject>().HideOjbect();
                thebeltToRobot.Item.Remove(thebeltToRobot.Item[k]);

            }
            
        }
    }
    void PushItemtoStorage()
    {
        Storage storagetoWhereRobotGoes = Goal.buildingobject.GetComponent<Storage>();
        // Only the count for this storage's type is unloaded and reset.
        storagetoWhereRobotGoes.AddAmount(itemsOnDrone[storagetoWhereRobotGoes.TypeStorage]);
        itemsOnDrone[storagetoWhereRobotGoes.TypeStorage] = 0;
        StorageManager.Instance.UpdateStorages();
    }
    /// <summary>
    /// A* from CellWereIAm to GoingTo. Cells with a building block movement, except GoingTo itself,
    /// so the search can end on a belt or storage. A goal with no building returns true with an
    /// empty Path. It returns false and clears Path when no route exists.
    /// </summary>
    bool CalulatePath(GridData GoingTo)   
    {
        if(GoingTo.buildingobject == null)
        {
            Path = new GridData[0];
            return true;
        }
        List<GridDataWithPathInfo> openList = new List<GridDataWithPathInfo>();
        List<GridDataWithPathInfo> closedList = new List<GridDataWithPathInfo>();

        openList.Add(new GridDataWithPathInfo(CellWereIAm));
        while(openList.Count > 0)
        {
            // Linear scan for the lowest Fcost, with ties going to the lower hcost.
            GridDataWithPathInfo currentNode = openList[0];
            for(int i = 1; i < openList.Count; i++)
            {

                if(openList[i].Fcost < currentNode.Fcost || openList[i].Fcost == currentNode.Fcost && openList[i].hcost < currentNode.hcost)
                {
                    currentNode = openList[i];
                }

            }


            openList.Remove(currentNode);
            closedList.Add(currentNode);
            if(currentNode.gridData == GoingTo)
            {
                GetFinalPath(CellWereIAm, GoingTo);
                return true;
            }
            GridData[] neighbours = GridManager.Instance.Getneighbours(currentNode.gridData.pos);
            foreach(GridData neighbourNode in neighbours)
            {
                // Skips null, occupied or already closed neighbours, unless the neighbour is the
                // goal.
                if (GoingTo != neighbourNode && (neighbourNode == null || neighbourNode.buildingobject != null || closedList.Exists(x => x.gridData == neighbourNode)))
                    continue;
                
                


                int moveCost = currentNode.gcost + GetManhattendistance(currentNode.gridData, neighbourNode);
                // Reuses the open-list entry when the cell is already queued; otherwise makes a
                // new one with zero costs.
                GridDataWithPathInfo neighbourInfo = openList.Find(x => x.gridData == neighbourNode) ?? new GridDataWithPathInfo(neighbourNode);

                if(moveCost < neighbourInfo.gcost || !openList.Exists(x => x.gridData == neighbourNode))
                {
                    neighbourInfo.gcost = moveCost;
                    neighbourInfo.hcost = GetManhattendistance(neighbourNode, GoingTo);
                    // The parent link is stored on the shared GridData cell, and GetFinalPath
                    // follows it back.
                    neighbourNode.parent = currentNode.gridData;

                    if(!openList.Exists(x => x.gridData == neighbourNode))
                    {
                        openList.Add(neighbourInfo);
                    }
                }
            }
        }
        Debug.Log("no Path");
        Path = new GridData[0];
        return false;
    }
    
    int GetManhattendistance(GridData nodeA, GridData nodeB)
    {
        // Grid-step distance: (1,0,2) to (4,0,0) gives 3 + 2 = 5.
        return Mathf.Abs(nodeA.pos.x - nodeB.pos.x) + Mathf.Abs(nodeA.pos.z - nodeB.pos.z);
    }
    /// <summary>
    /// Follows parents back from stop to start, drops stop, adds start and reverses. For start A,
    /// route B, C and goal G, the walk collects G, C, B; removing G and adding A gives C, B, A;
    /// reversed, that is A, B, C, so the drone halts next to the goal.
    /// </summary>
    void GetFinalPath(GridData start, GridData stop)
    {
        List<GridData> finalPath = new List<GridData>();
        GridData currentNode = stop;
        while (currentNode != start)
        {
            finalPath.Add(currentNode);
            currentNode = currentNode.parent;
        }
        finalPath.Remove(stop);
        finalPath.Add(start);

        finalPath.Reverse();


        Path = finalPath.ToArray();
    }
    /// <summary>
    /// Returns true with no new path when already on coord. Otherwise it resets movement to the
    /// start of the new path and returns whether a route was found.
    /// </summary>
    public bool gotoGrid(GridData coord)
    {
        if(coord == CellWereIAm)
        {
            return true;
        }
        running = true;
        pathIndex = 0;
        animtionTimer = 0;
        return CalulatePath(coord);
    }
    void OnDrawGizmos()
    {
        
        if(Path.Length == 0)
        {
            return;
        }
        for(int i = 0; i < Path.Length; i++)
        {
            Gizmos.DrawWireSphere(Path[i].pos, 0.1f);
        }

    }
}
/// <summary>
/// Per-search record of costs for one cell, kept in lists local to a single CalulatePath call;
/// Fcost is gcost plus hcost.
/// </summary>
class GridDataWithPathInfo
{
    public GridData gridData;
    public int hcost;
    public int gcost;
    public GridData parent;

    public int Fcost => hcost + gcost;

    public GridDataWithPathInfo(GridData _gridData)
    {
        gridData = _gridData;
    }
}
