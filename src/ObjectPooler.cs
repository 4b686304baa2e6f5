using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of copies of one prefab, kept under this object. It fills itself from pooledObject on
/// Awake; InitializePool rebuilds it for another prefab.
/// </summary>
public class ObjectPooler : MonoBehaviour
{
    public GameObject pooledObject;
    public int pooledAmount = 10;

    List<GameObject> _pooledObjects = new List<GameObject>();

    void Awake()
    {
        if (pooledObject != null)
            InitializePool(pooledObject);
    }

    public void InitializePool(GameObject prefab)
    {
        foreach (GameObject obj in _pooledObjects)
            Destroy(obj);
        _pooledObjects.Clear();

        pooledObject = prefab;
        for (int i = 0; i < pooledAmount; i++)
            AddPooledObject();
    }

    /// <summary>
    /// Returns an inactive copy for the caller to place and activate. When every copy is in use,
    /// the pool grows by one.
    /// </summary>
    public GameObject GetPooledObject()
    {
        foreach (GameObject obj in _pooledObjects)
        {
            if (!obj.activeSelf)
                return obj;
        }
        return AddPooledObject();
    }

    GameObject AddPooledObject()
    {
        GameObject obj = Instantiate(pooledObject);
        obj.SetActive(false);
        obj.transform.SetParent(transform);
        _pooledObjects.Add(obj);
        return obj;
    }
}
