/*
 * Returns the collection's object closest to origin, comparing squared distances to avoid square
 * roots; ties keep the earlier object, and an empty list yields null.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    public static GameObject GetNearest(Vector3 origin, List<GameObject> collection)
    {
            GameObject nearest = null;
            // Starting at float.MaxValue lets any finite distance from the first object replace
            // it.
            float minSqrDistance = float.MaxValue;
            float sqrDistance;
            foreach (GameObject go in collection)
            {
                sqrDistance = (go.transform.position-origin).sqrMagnitude;
                if (sqrDistance < minSqrDistance)
                {
                    minSqrDistance = sqrDistance;
                    nearest = go;
                }
            }
            return nearest;
    }
}
