/*
 * Describes a level resource either by a prefab or, without one, by a stored type string. Each
 * getter reads from the prefab's IResource or BonusDrop component when a prefab is set, and
 * otherwise falls back to the stored type, zero or null.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelResource
{
    [SerializeField]
    private GameObject ResourcePrefab;

    [SerializeField]
    public int ResourceCount;

    private string _ResourceType;

    public void SetResourcePrefab(GameObject resourcePrefab)
    {
        ResourcePrefab = resourcePrefab;
    }

    public void SetResourceType(string resourceType)
    {
        _ResourceType = resourceType;
    }

    public string GetResourceType()
    {
        // A prefab takes precedence: its name is returned and the value set through
        // SetResourceType is ignored.
        if (ResourcePrefab != null)
        {
            return ResourcePrefab.name;
        }

        return _ResourceType;
    }

    public int GetScoresModifier()
    {
        if (ResourcePrefab != null)
        {
            IResource resource = ResourcePrefab.GetComponent<IResource>();
            // A prefab without an IResource component yields a modifier of 0, the same as having
            // no prefab.
            if (resource != null)
            {
                return resource.ScoresModifier;
            }
        }

        return 0;
    }

    public Sprite GetResourceIcon()
    {
        if (ResourcePrefab != null)
        {
            return ResourcePrefab.GetComponent<IResource>().ResourceIcon;
        }

        return null;
    }

    public string GetResourceDescription()
    {
        if (ResourcePrefab != null)
        {
            return ResourcePrefab.GetComponent<IResource>().Description;
        }

        return null;
    }

    public LevelBonus GetBonus()
    {
        if (ResourcePrefab != null)
        {
            return ResourcePrefab.GetComponent<BonusDrop>().Bonus;
        }

        return null;
    }
}
