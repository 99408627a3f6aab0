/*
 * Places an optional extra prefab instance, taken from the shared PrefabsCache, as a child of a
 * level object at a fixed local offset, and returns it to the cache when hidden. Init must run
 * first to store the parent transform and ask the cache to prepare the prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class AdditionalLevelObjectElement
{
    [SerializeField]
    private GameObject _ElementPrefab;

    [SerializeField]
    private Vector2 _ElementPosition;

    private GameObject _ElementPrefabInstance;
    private Transform _LevelObjectTransform;

    public void Init(Transform parentTransform)
    {
        if (_ElementPrefab != null && Level.Instance != null)
        {
            _LevelObjectTransform = parentTransform;
            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(_ElementPrefab, PrefabsCachePriority.ASAP);
        }
    }

    public void ShowElementObject()
    {
        // Does nothing while an instance is already shown, so repeated calls never create a second
        // one.
        if (Level.Instance && _ElementPrefab != null && _ElementPrefabInstance == null && SceneSingleton<PrefabsCache>.Instance != null)
        {
            _ElementPrefabInstance = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_ElementPrefab, null);
            _ElementPrefabInstance.transform.SetParent(_LevelObjectTransform, false);
            // The offset is in the parent's local space with z set to 0.
            _ElementPrefabInstance.transform.localPosition = new Vector3(_ElementPosition.x, _ElementPosition.y, 0);
        }
    }

    public void HideElementObject()
    {
        if (_ElementPrefabInstance != null && SceneSingleton<PrefabsCache>.Instance != null)
        {
            SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(_ElementPrefabInstance);
            _ElementPrefabInstance = null;
        }
    }

    public T GetComponent<T> () where T : Component
    {
        return _ElementPrefabInstance != null ? _ElementPrefabInstance.GetComponent<T>() : null ;
    }
}
