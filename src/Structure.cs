/*
 * Pairs a building structure type with an integer grid cell, serialized so Unity can store both.
 */
using UnityEngine;

[System.Serializable]
public class Structure
{
    [SerializeField]
    BuildingManager.StructureType structure;
    public Vector3Int gridIndex;
    public BuildingManager.StructureType StructureType
    {
        get
        {
            return structure;
        }
    }
}
