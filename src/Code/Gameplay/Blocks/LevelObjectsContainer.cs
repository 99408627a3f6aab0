/*
 * Assigns renderer sorting orders to level object parts in ascending CompareTo order. In play
 * mode, parts join and leave a tracked set through SortablePartEnable and SortablePartDisable
 * events. A coroutine checks that set after every ten end-of-frame waits and re-sorts once when
 * any part's transform has changed. Outside play mode, enabling the component runs a single
 * re-sort, and no listeners or coroutine are set up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelObjectsContainer : MonoBehaviour
{
    private Coroutine UpdateCoroutine;

    /// <summary>
    /// Scratch copy that RefreshSorting empties while picking parts, so the tracked set stays
    /// intact.
    /// </summary>
    private HashSet<LevelObjectSortablePart> SortedParts;
    private HashSet<LevelObjectSortablePart> SortableParts;

    public void Awake()
    {
        SortableParts = new HashSet<LevelObjectSortablePart>();
        SortedParts = new HashSet<LevelObjectSortablePart>();

        if (Application.isPlaying) // only run on start if application is playing
        {
            UpdateCoroutine = StartCoroutine(SortLevelObjects());

            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.SortablePartEnable, OnSortablePartEnable);
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.SortablePartDisable, OnSortablePartDisable);
        }
    }
    
    public void OnEnable()
    {
        if (!Application.isPlaying) // only run on editor, when not playing
        {
            RefreshSorting();
        }
    }

    public void OnDestroy()
    {
        // A coroutine handle exists only if Awake ran in play mode.
        if (UpdateCoroutine != null)
        {
            StopCoroutine(UpdateCoroutine);
        }

        if (Application.isPlaying)
        {
            // Listeners are removed only while a dispatcher instance still exists.
            if (SceneSingleton<GameEventDispatcher>.Instance != null)
            {
                SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.SortablePartEnable,
                    OnSortablePartEnable);
                SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.SortablePartDisable,
                    OnSortablePartDisable);
            }
        }
    }

    private void OnSortablePartEnable(GameEvent gameEvent)
    {
        SortableParts.Add(gameEvent.Target as LevelObjectSortablePart);
    }

    private void OnSortablePartDisable(GameEvent gameEvent)
    {
        SortableParts.Remove(gameEvent.Target as LevelObjectSortablePart);
    }

    private IEnumerator SortLevelObjects()
    {
        while (true)
        {
            // One changed transform is enough: the whole set is re-sorted and the scan stops.
            foreach (LevelObjectSortablePart part in SortableParts)
            {
                if (part.transform.hasChanged)
                {
                    RefreshSorting();
                    break;
                }
            }
            
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private void RefreshSorting()
    {
        SortedParts.Clear();
        SortedParts.UnionWith(SortableParts);

        int globalOrder = 0;
        int orderInLayer = 0;

        // Repeatedly picks the smallest remaining part by CompareTo and removes it, a selection
        // sort over the copy. Example: parts A < B < C with 2, 1 and 3 renderers get sortingOrder
        // 0–1, 2 and 3–5, and Order 0, 1 and 2.
        while (SortedParts.Count > 0)
        {
            LevelObjectSortablePart sortablePart = SortedParts.First();
            foreach (LevelObjectSortablePart part in SortedParts)
            {
                if (part.CompareTo(sortablePart) < 0)
                {
                    sortablePart = part;
                }
            }

            // Inactive or disabled parts are removed without using up any numbers, so the orders
            // of active parts stay contiguous.
            if (sortablePart.isActiveAndEnabled)
            {
                foreach (Renderer sprite in sortablePart.AffectedRenderers)
                {
                    sprite.sortingOrder = globalOrder;
                    globalOrder++;
                }

                sortablePart.Order = orderInLayer;
                orderInLayer++;
            }
            SortedParts.Remove(sortablePart);
        }
    }
}
