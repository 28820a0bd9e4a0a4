using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Returns null when the collection is empty. On a tie, the first object found is kept. Squared
    /// distance ranks the same as distance without a square root.
    /// </summary>
    public static GameObject GetNearest(Vector3 origin, List<GameObject> collection)
    {
            GameObject nearest = null;
            float minSqrDistance = float.MaxValue;
            float sd;
            foreach (GameObject go in collection)
            {
                sd = (go.transform.position-origin).sqrMagnitude;
                if (sd < minSqrDistance)
                {
                    minSqrDistance = sd;
                    nearest = go;
                }
            }
            return nearest;
    }
}
