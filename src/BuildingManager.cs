using UnityEngine;

/// <summary>
/// Tracks cube occupancy in a gridSize by gridHeight by gridSize grid and snaps this GameObject,
/// used as the preview, onto grid cells.
/// </summary>
public class BuildingManager : Singleton<BuildingManager>
{
    [Header("Structure Prefabs")]
    public GameObject cubePrefab;

    [Header("Cell Settings")]
    public float cellWidth = 4.0f;
    public float cellHeight = 3.0f;
    float _cellHalfWidth;

    [Header("Grid Settings")]
    public int gridSize = 100;
    public int gridHeight = 30;
    GridCell[,,] _grid;
    Vector3Int _gridPosition;

    [Header("Material")]
    public Material previewMaterial;

    // A simple bool to ensure the grid is created before we attempt to create our environment blocks
    public bool isGridCreated;

    [System.Serializable]
    public class GridCell
    {
        // If we are occupied by a cube we set to true
        public bool cube;
        // If we are in the center of a grid cell set to true
        public bool center;
    }

    public enum StructureType : int { Cube };

    void Start()
    {
        isGridCreated = false;

        // Initialize our 3D grid
        _grid = new GridCell[gridSize, gridHeight, gridSize];

        // Fill the 3D grid with initial GridCell objects
        for (int x = 0; x < gridSize; x++)
        {
            for (int y = 0; y < gridHeight; y++)
            {
                for (int z = 0; z < gridSize; z++)
                {
                    _grid[x, y, z] = new GridCell();

                }
            }
        }

        _cellHalfWidth = cellWidth / 2.0f;

        // Set only after every cell exists, so anything that checks this flag sees a complete
        // grid.
        isGridCreated = true;
    }


    /// <summary>
    /// Returns false and hides the preview when the target cell already holds a cube.
    /// placementPosition must lie inside the grid's extent, or the array lookup throws.
    /// </summary>
    public bool UpdatePreviewPosition(Vector3 placementPosition, Vector3 playerPosition)
    {
        // Get the transform of the preview
        Transform t = this.gameObject.transform;

        // Convert the placement position to grid coordinates
        _gridPosition.x = (int)(placementPosition.x / cellWidth);
        // The cast truncates toward zero: with cellWidth 4, x = 9.9 gives cell 2, and x = -3 also
        // gives cell 0.
        _gridPosition.y = (int)((placementPosition.y) / cellHeight);
        _gridPosition.z = (int)(placementPosition.z / cellWidth);

        // If there is a cube in the same spot don't let us place a block, inverted so that if it is filled we don't draw
        if (_grid[_gridPosition.x, _gridPosition.y, _gridPosition.z].cube)
        {
            this.gameObject.SetActive(false);
            return false;
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        // Set our just previewObject position to equal the position in the world on our closest grid position
        t.position = GetPlacementPosition(t);

        // Always just set our preview position but don't actually create an obj unless the input to create an object has been pressed
        return true;
    }

    public GameObject GetStructure(StructureType structureType)
    {
        switch (structureType)
        {
            case StructureType.Cube:
                return cubePrefab;
        }

        return null;
    }

    /// <summary>
    /// Snaps to the cell's lower corner, not its centre: with the default sizes, cell (2, 1, 0)
    /// maps to (8, 3, 0).
    /// </summary>
    private Vector3 GetPlacementPosition(Transform previewTransform)
    {
        // Set our returnPosition to our already modified position determined in UpdatePosition()
        Vector3 returnPosition = previewTransform.position;

        // Set returnPosition to a specific cell coordinates derived from the _gridPosition x,y,z coordinates
        returnPosition.x = _gridPosition.x * cellWidth;
        returnPosition.y = _gridPosition.y * cellHeight;
        returnPosition.z = _gridPosition.z * cellWidth;

        return returnPosition;
    }

    void OnDrawGizmosSelected()
    {
        // The gizmo box covers the whole grid starting at this object's position, 400 x 90 x 400
        // units with the defaults.
        float halfWidth = (gridSize / 2.0f) * cellWidth;
        float halfHeight = (gridHeight / 2.0f) * cellHeight;

        float fullWidth = gridSize * cellWidth;
        float fullHeight = gridHeight * cellHeight;

        Gizmos.DrawCube(this.transform.position + new Vector3(halfWidth, halfHeight, halfWidth), new Vector3(fullWidth, fullHeight, fullWidth));
    }

}
