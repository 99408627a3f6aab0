/*
 * A serializable record pairing a resource type name with the number of units gathered.
 */
using System;

[Serializable]
public class GatheredDrop
{
    public string ResourceType;
    public int GatheredCount;

    public GatheredDrop(string resourceType, int gatheredCount)
    {
        ResourceType = resourceType;
        GatheredCount = gatheredCount;
    }
}
