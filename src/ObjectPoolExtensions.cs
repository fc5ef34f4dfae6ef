using UnityEngine;

/// <summary>
/// Spawn and Recycle through ObjectPool, called on prefabs and instances.
/// </summary>
public static class ObjectPoolExtensions
{
    public static T Spawn<T>(this T prefab, Transform parent) where T : Component
    {
        return ObjectPool.Spawn(prefab.gameObject, parent).GetComponent<T>();
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        ObjectPool.Recycle(obj.gameObject);
    }

    public static void Recycle(this GameObject obj)
    {
        ObjectPool.Recycle(obj);
    }
}
