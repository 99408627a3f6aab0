/*
 * Pools instances per prefab. Getting an instance reuses a freed one or instantiates a new one;
 * freeing deactivates it and puts it back on its prefab's free list. Init must run before either
 * call, because it creates both dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabsCache : SceneSingleton<PrefabsCache>
{
    private Dictionary<GameObject, List<GameObject>> FreeInstances;
    private Dictionary<GameObject, GameObject> PrefabByInstance;

    protected override void Init()
    {
        FreeInstances = new Dictionary<GameObject, List<GameObject>>();
        PrefabByInstance = new Dictionary<GameObject, GameObject>();
    }

    public void CheckPrefabForCache(GameObject prefab, PrefabsCachePriority priority)
    {
        // The first time a prefab is seen, it gets an empty free list; a null prefab is skipped.
        if (prefab != null && !FreeInstances.ContainsKey(prefab))
        {
            FreeInstances.Add(prefab, new List<GameObject>());
        }
    }

    public GameObject GetCachedInstanceForPrefab(GameObject prefab, Transform parent)
    {
        CheckPrefabForCache(prefab, PrefabsCachePriority.Immidiate);
        List<GameObject> free = FreeInstances[prefab];
        // Drops instances destroyed since they were freed; Unity's == treats a destroyed object as
        // null.
        free.RemoveAll(instance => instance == null);

        GameObject result;
        if (free.Count > 0)
        {
            // The most recently freed instance is taken from the end of the list.
            result = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        else
        {
            result = Instantiate(prefab);
            // Only instances created here are mapped to their prefab. FreeCachedInstance
            // deactivates any other object but does not pool it.
            PrefabByInstance.Add(result, prefab);
        }
        // worldPositionStays is false; a null parent puts the instance at the scene root.
        result.transform.SetParent(parent, false);
        result.SetActive(true);
        return result;
    }

    public void FreeCachedInstance(GameObject instance)
    {
        instance.SetActive(false);
        GameObject prefab;
        // The Contains check keeps an instance freed twice from being handed out twice.
        if (PrefabByInstance.TryGetValue(instance, out prefab) && !FreeInstances[prefab].Contains(instance))
        {
            FreeInstances[prefab].Add(instance);
        }
    }
}
