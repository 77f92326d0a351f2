/*
 * One grid cell: integer position with y fixed at 0, the building on it, and path-search costs and
 * parent.
 */
using UnityEngine;
[System.Serializable]
public class GridData
{
    public Vector3Int pos;
    public GameObject buildingobject;
    public GridData(int x, int z)
    {
        pos = new Vector3Int(x, 0, z);
    }

    public int hcost;
    public int gcost;
    public GridData parent;

    /// <summary>
    /// Total path-search cost, gcost plus hcost.
    /// </summary>
    public int Fcost => hcost + gcost;
}
