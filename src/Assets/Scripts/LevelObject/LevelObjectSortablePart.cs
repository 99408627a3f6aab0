using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectSortablePart : MonoBehaviour, IComparable<LevelObjectSortablePart>
{
    [SerializeField] private List<Renderer> _AffectedRenderers;

    public List<Renderer> AffectedRenderers => _AffectedRenderers;
    public int Order { get; set; }

    // Higher on the screen is farther away, so it is drawn first.
    public int CompareTo(LevelObjectSortablePart other)
    {
        return other.transform.position.y.CompareTo(transform.position.y);
    }
}
