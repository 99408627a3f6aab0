/*
 * A part of a level object whose renderers are sorted for drawing. Enabling and disabling the part
 * announce it through the game event dispatcher, and parts compare by screen height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelObjectSortablePart : MonoBehaviour, IComparable<LevelObjectSortablePart>
{
    [SerializeField] private List<Renderer> _AffectedRenderers = new List<Renderer>();

    public List<Renderer> AffectedRenderers => _AffectedRenderers;
    public int Order { get; set; }

    public void OnEnable()
    {
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.SortablePartEnable, this));
    }

    public void OnDisable()
    {
        // The dispatcher instance is checked for null first, so no event is sent once the
        // dispatcher is gone.
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.SortablePartDisable, this));
        }
    }

    // Higher on the screen is farther away, so it is drawn first.
    public int CompareTo(LevelObjectSortablePart other)
    {
        // A part at y = 3 sorts before one at y = 1: 1.CompareTo(3) gives -1.
        return other.transform.position.y.CompareTo(transform.position.y);
    }
}
