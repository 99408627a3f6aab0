/*
 * Serializable road visual data: a ScriptableObject asset holds named collections, each pairing
 * sprites with a flags value of WaypointNeighborType.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoadCollection
{
    public string Name;
    public List<RoadSprite> RoadSprites;
}

[Serializable]
public class RoadSprite
{
    public Sprite Sprite;
    [EnumFlags]
    public WaypointNeighborType Types;
}

[CreateAssetMenu(menuName = "TimeManager/Road/Road Sprites Collection", fileName = "RoadSprites")]
public class RoadSpritesCollection : ScriptableObject
{
    public List<RoadCollection> RoadCollections;
}
