/*
 * Keeps a panel of per-resource counters for drops handed to it. AddDrop disables a drop and
 * records its resource type. After that, each ResourceValueChanged event for a recorded type
 * creates, updates or frees that type's indicator through the prefab cache. Subclasses can call
 * FlyDropTo to animate a drop toward a point. After 0.3 s the drop's count is added to the level
 * and the drop's object goes back to the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResourcePanel : MonoBehaviour
{
    [SerializeField]
    protected GameObject IndicatorPrefab;

    /// <summary>
    /// Keyed by resource type string, and holds only types whose current count is above zero.
    /// </summary>
    protected Dictionary<string, IResourceIndicator> ResourceIndicators;
    /// <summary>
    /// Resource types this panel reacts to. AddDrop keeps them free of duplicates.
    /// </summary>
    protected List<string> AffectedDrops;

    public void Awake()
    {
        // Warms the indicator prefab in the cache before any indicator is requested from it.
        SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(IndicatorPrefab, PrefabsCachePriority.Immidiate);

        AffectedDrops = new List<string>();
        ResourceIndicators = new Dictionary<string, IResourceIndicator>();

        // This listener is removed in OnDestroy, which checks that the dispatcher still exists.
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.ResourceValueChanged, OnResourceValueChanged);
    }

    void OnDestroy()
    {
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.ResourceValueChanged, OnResourceValueChanged);
    }

    public virtual void AddDrop(Drop drop)
    {
        drop.enabled = false;

        if(!AffectedDrops.Contains(drop.ResourceType))
            AffectedDrops.Add(drop.ResourceType);
    }

    void OnResourceValueChanged(GameEvent gameEvent)
    {
        // The event target is expected to be a LevelResource, since its type is read straight
        // away.
        var resource = gameEvent.Target as LevelResource;
        if (AffectedDrops.Contains(resource.GetResourceType()))
        {
            UpdateCounters(resource);
        }
    }

    protected virtual void UpdateCounters(LevelResource resource)
    {
        // A count above zero creates the indicator on first use and then writes the count. A count
        // of zero or below returns the indicator to the cache and drops the key, so a later rise
        // recreates it.
        if (resource.ResourceCount > 0)
        {
            if (!ResourceIndicators.ContainsKey(resource.GetResourceType()))
                AddIndicator(resource);
            ResourceIndicators[resource.GetResourceType()].UpdateCount(resource.ResourceCount);
        }
        else
        {
            if (ResourceIndicators.ContainsKey(resource.GetResourceType()))
            {
                // The interface is cast to MonoBehaviour to reach the GameObject that goes back to
                // the cache.
                SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance((ResourceIndicators[resource.GetResourceType()] as MonoBehaviour).gameObject);
                ResourceIndicators.Remove(resource.GetResourceType());
            } 
        }
    }

    protected virtual void AddIndicator(LevelResource levelResource)
    {
        var newIndicator = SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(IndicatorPrefab, null);
        var behaviour = newIndicator.GetComponent<ResourceIndicator>();
        behaviour.SetLevelResource(levelResource);

        // Passing false keeps the prefab's local layout under the panel instead of its world
        // position.
        newIndicator.transform.SetParent(transform, false);

        ResourceIndicators.Add(levelResource.GetResourceType(), behaviour);
    }

    protected void FlyDropTo(Drop drop, Vector3 destination)
    {
        StartCoroutine(PerformFlyDrop(drop, destination));
    }

    IEnumerator PerformFlyDrop(Drop drop, Vector3 destination)
    {
        yield return new WaitForEndOfFrame();

        // Only x and y are animated, so z is flattened to 0.
        var dropPosition = new Vector3(drop.transform.position.x, drop.transform.position.y, 0);

        var anim = drop.GetAnimation();
        var flyClip = new AnimationClip();
        flyClip.legacy = true;


        flyClip.frameRate = 45;

        Keyframe[] keys;
        keys = new Keyframe[2];
        keys[0] = new Keyframe(0, dropPosition.x);
        // Mathf.Abs(x)/x is +1 for a positive destination.x and -1 for a negative one. For
        // example, x = -200 gives an outTangent of -0.5708, so the curve bends toward the
        // destination's side.
        keys[0].outTangent = 0.5708f * Mathf.Abs(destination.x) / destination.x;
        // Both curves end at 0.3 s, which is the same time OnDropFlyComplete waits.
        keys[1] = new Keyframe(0.3f, destination.x);
        keys[1].inTangent = -0.5708f * Mathf.Abs(destination.x) / destination.x;

        flyClip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(keys));

        keys = new Keyframe[2];
        keys[0] = new Keyframe(0, dropPosition.y);
        keys[0].outTangent = 0.5708f;
        keys[1] = new Keyframe(0.3f, destination.y);
        flyClip.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(keys));

        // The clip is legacy so that the Animation component can play it. It is added under its
        // own name and started immediately.
        anim.AddClip(flyClip, flyClip.name);
        anim.Play(flyClip.name);

        // Completion runs as a separate coroutine timed to the clip's 0.3 s length.
        StartCoroutine(OnDropFlyComplete(drop));
    }

    protected virtual IEnumerator OnDropFlyComplete(Drop drop)
    {
        yield return new WaitForSeconds(0.3f);
        // Credits the drop's count to the level first, then returns the drop's object to the
        // cache.
        Level.Instance.ModifyResourceCount(drop.ResourceType, drop.DropCount);
        SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(drop.gameObject);
    }


}
