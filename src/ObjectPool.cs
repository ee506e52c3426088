/*
 * Keeps inactive instances of each prefab for reuse, keyed by prefab name. Start fills one list
 * per objectPrefabs entry under a new container object. The GetObjectForType methods take the
 * first pooled instance, detach it and activate it, or instantiate a fresh one when the pool is
 * empty and onlyPooled is false. PoolObject returns an instance by matching its name, so lookup
 * and return both depend on names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;

    public GameObject[] objectPrefabs;
    /// <summary>
    /// This array runs parallel to objectPrefabs: pooledObjects[i] holds spare instances of
    /// objectPrefabs[i], and Start must run before any lookup.
    /// </summary>
    public List<GameObject>[] pooledObjects;
    /// <summary>
    /// Per-prefab counts by index; prefabs beyond its length use defaultBufferAmount. Example: 3
    /// prefabs with amountToBuffer {5} buffer 5, 3 and 3.
    /// </summary>
    public int[] amountToBuffer;

    public int defaultBufferAmount = 3;

    protected GameObject containerObject;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        containerObject = new GameObject("ObjectPool");

        pooledObjects = new List<GameObject>[objectPrefabs.Length];

        int i = 0;
        foreach (GameObject objectPrefab in objectPrefabs)
        {
            pooledObjects[i] = new List<GameObject>();

            int bufferAmount;

            if (i < amountToBuffer.Length)
                bufferAmount = amountToBuffer[i];
            else
                bufferAmount = defaultBufferAmount;

            for (int n = 0; n < bufferAmount; n++)
            {
                GameObject newObj = Instantiate(objectPrefab);
                // Instantiate adds a "(Clone)" suffix, so the name is reset to the prefab's to let
                // PoolObject match it.
                newObj.name = objectPrefab.name;
                PoolObject(newObj);
            }

            i++;
        }
    }

    public GameObject GetObjectForType(string objectType, bool onlyPooled)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            GameObject prefab = objectPrefabs[i];
            if (prefab.name == objectType)
            {
                if (pooledObjects[i].Count > 0)
                {
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    return Instantiate(objectPrefabs[i]);
                }

                // A name match ends the search, so an empty pool with onlyPooled set returns null.
                break;
            }
        }
        return null;
    }

    public GameObject GetObjectForType2(string objectType, bool onlyPooled, Vector3 pos)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            GameObject prefab = objectPrefabs[i];
            if (prefab.name == objectType)
            {
                if (pooledObjects[i].Count > 0)
                {
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    // The position is set before activation, so the object appears at pos.
                    pooledObject.transform.position = pos;
                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    return Instantiate(objectPrefabs[i]);
                }

                break;
            }
        }
        return null;
    }

    public GameObject GetObjectForType(string objectType, bool onlyPooled, Transform pos)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            GameObject prefab = objectPrefabs[i];
            if (prefab.name == objectType)
            {
                if (pooledObjects[i].Count > 0)
                {
                    GameObject pooledObject = pooledObjects[i][0];
                    pooledObjects[i].RemoveAt(0);
                    pooledObject.transform.parent = null;
                    pooledObject.transform.position = pos.position;
                    pooledObject.transform.rotation = pos.rotation;

                    pooledObject.SetActive(true);

                    return pooledObject;
                }
                else if (!onlyPooled)
                {
                    return Instantiate(objectPrefabs[i]);
                }

                break;
            }
        }
        return null;
    }

    /// <summary>
    /// An object whose name matches no prefab is left as it is and stays active.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            if (objectPrefabs[i].name == obj.name)
            {
                obj.SetActive(false);
                obj.transform.parent = containerObject.transform;

                pooledObjects[i].Add(obj);

                return;
            }
        }
    }
}
