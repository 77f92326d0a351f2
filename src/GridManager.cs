/*
 * Builds a square grid of GridData cells in Awake, cellsize per side, with cell (x, z) centred at
 * world (x*size, 0, z*size). Each frame it casts the mouse ray onto the y = 0 plane and converts
 * the hit to a cell. When the hovered cell changes, it tells BuildingManager. Getneighbours
 * returns the four edge neighbours, with null for any that fall off the grid. Gizmos draw every
 * cell, occupied cells yellow, and the hovered cell in red with its neighbours in green.
 */
using UnityEngine;

public class GridManager : Singleton<GridManager>
{
    [SerializeField] private float size = 1; 
    [SerializeField] private int cellsize = 10;

    /// <summary>
    /// Replaced in Awake by a cellsize-by-cellsize array.
    /// </summary>
    public GridData[,] theGrid = new GridData[10,10];

    public GridData currentSelectedCell;

    private void Awake()
    {
        theGrid = new GridData[cellsize,cellsize];
        for(int x = 0; x < theGrid.GetLength(0); x++)
        {
            for(int y =0; y < theGrid.GetLength(1); y++)
            {
                theGrid[x, y] = new GridData(x, y);
            }
        }
    }

    private void Update()
    {
        Vector3 mousePoint = getMousePoint();
        Vector3Int gridpos = CoordToGridCoord(mousePoint);
        // -Vector3Int.one is CoordToGridCoord's marker for a point off the grid; the hovered cell
        // is then left as it was.
        if (gridpos == -Vector3Int.one)
        {
            return;
        }
        if(currentSelectedCell != theGrid[gridpos.x, gridpos.z])
        {
            currentSelectedCell = theGrid[gridpos.x, gridpos.z];
            BuildingManager.Instance.OnHover(currentSelectedCell);
        }

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        for (int x = 0; x < theGrid.GetLength(0); x++)
        {
            for (int y = 0; y < theGrid.GetLength(1); y++)
            {

                if (theGrid[x, y] != null)
                {
                    // Occupied cells draw yellow, empty ones white.
                    Gizmos.color = theGrid[x, y].buildingobject == null ? Color.white : Color.yellow;
                }
                Gizmos.DrawWireCube(new Vector3(x * size, 0, y * size), new Vector3(size, 0, size));
            }
        }
        if(currentSelectedCell == null)
        {
            return;
        }
        foreach(GridData neighb in Getneighbours(currentSelectedCell.pos))
        {
            if(neighb == null)
            {
                continue;
            }
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(neighb.pos, new Vector3(size, 0, size));
        }
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(new Vector3(currentSelectedCell.pos.x * size, 0, currentSelectedCell.pos.z * size), new Vector3(size, 0, size));
    }
    void drawFromCorner(Vector3 pos, Vector3 size)
    {
        Gizmos.DrawWireCube(pos + size / 2, size);
    }
    /// <summary>
    /// Order is +z, +x, -z, -x. An off-grid position becomes (-1, -1, -1), and all four of its
    /// neighbours are null.
    /// </summary>
    public GridData[] Getneighbours(Vector3 position)
    {
        Vector3Int coord = CoordToGridCoord(position);
        return new[]
        {
            isNotInGridRange(coord.x, coord.z+1) ? null : theGrid[coord.x,coord.z+1],
            isNotInGridRange(coord.x+1, coord.z) ? null : theGrid[coord.x+1,coord.z],
            isNotInGridRange(coord.x, coord.z-1) ? null : theGrid[coord.x,coord.z-1],
            isNotInGridRange(coord.x-1, coord.z) ? null : theGrid[coord.x-1,coord.z],
        };
    }

    public Vector3 getMousePoint()
    {
        Ray mouseray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Distance along the ray to the y = 0 plane: origin y 10 with direction y -0.5 gives 20. A
        // horizontal ray divides by zero.
        float rayDest = -mouseray.origin.y / mouseray.direction.y;
        return mouseray.GetPoint(rayDest);
    }

    public Vector3Int CoordToGridCoord(Vector3 pos)
    {
        // Each component is rounded to the nearest cell, so with size 1 the point (2.4, 0, 3.6)
        // becomes (2, 0, 4).
        Vector3Int coord = Vector3Int.RoundToInt(pos / size);
        if (isNotInGridRange(coord))
        {
            return -Vector3Int.one;
        }

        return coord;
    }
    /// <summary>
    /// Allows half a cell past each edge; for a 10-wide grid, x from -0.5 to 9.5 counts as inside.
    /// </summary>
    public bool isNotInGridRange(Vector3 position)
    {
        return position.x < 0 -0.5f || position.x > theGrid.GetLength(0) - 1 + 0.5f || position.z < 0 - 0.5f || position.z > theGrid.GetLength(1) - 1 + 0.5f;
    }
    /// <summary>
    /// Plain index bounds check for theGrid.
    /// </summary>
    public bool isNotInGridRange(int x, int z)
    {
        return x < 0 || x > theGrid.GetLength(0) -1 || z < 0 || z > theGrid.GetLength(1) -1;
    }
}
