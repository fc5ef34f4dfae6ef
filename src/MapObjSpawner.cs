using GoShared;
using UnityEngine;

/// <summary>
/// Places pooled objects on the map at geographic coordinates.
/// </summary>
public static class MapObjSpawner
{
    public static GameObject Spawn(GameObject prefab, double lat, double lng, Transform parent)
    {
        GameObject obj = ObjectPool.Spawn(prefab, parent);
        obj.transform.position = new Coordinates(lat, lng).convertCoordinateToVector();
        return obj;
    }
}
