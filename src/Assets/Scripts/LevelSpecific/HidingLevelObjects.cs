/*
 * Hides level objects near this one and can fade their sprites, revealing them while a
 * ShowHiddenDropsBonus is active. Enabling marks every LevelObject that is a direct child of an
 * affected container and lies inside one of the circular areas as Hidden, and gathers its sprite
 * renderers. Update then writes SpritesAlpha to those renderers, and CheckBonus switches that
 * alpha between 0 and 1 as bonus events arrive. Disabling clears Hidden and restores opaque white.
 * Awake must run before OnEnable, which Unity ensures.
 */
using System.Collections.Generic;
using UnityEngine;

public class HidingLevelObjects : MonoBehaviour
{
    [SerializeField]
    private bool _HideSprites;
    [SerializeField]
    protected List<HidingArea> _Areas;
    [SerializeField]
    protected List<Transform> _AffectedContainers;
    [SerializeField, Range(0, 1)]
    private float SpritesAlpha;

    private LevelObject OwnLevelObject;
    /// <summary>
    /// Only renderers on the "LevelObjects" sorting layer; these get tinted while the bonus is
    /// active.
    /// </summary>
    private List<SpriteRenderer> OwnRenderers;
    private float CurrentSpritesAlpha;
    /// <summary>
    /// Rebuilt on each enable and includes inactive descendants, so children that are switched on
    /// later are faded too.
    /// </summary>
    private List<SpriteRenderer> TargetSpriteRenderers;
    private HashSet<ShowHiddenDropsBonus> _showHiddenDropsBonuses;

    public virtual void Awake()
    {
        // Defaults to the parent, so siblings are checked. A root object gets a null container,
        // which the loops skip.
        if (_AffectedContainers == null || _AffectedContainers.Count == 0)
            _AffectedContainers = new List<Transform>() { this.transform.parent };

        _showHiddenDropsBonuses = new HashSet<ShowHiddenDropsBonus>();
        OwnLevelObject = this.GetComponent<LevelObject>();
        OwnRenderers = new List<SpriteRenderer>();
        foreach (SpriteRenderer rend in GetComponentsInChildren<SpriteRenderer>())
        {
            if (rend.sortingLayerName == "LevelObjects")
            {
                OwnRenderers.Add(rend);
            }
        }
    }

    public virtual void OnEnable()
    {
        TargetSpriteRenderers = new List<SpriteRenderer>();
        // Replaces the inspector value so hidden sprites start fully transparent until CheckBonus
        // runs.
        SpritesAlpha = 0;
        UpdateAffectedObjects(false);
        if (_HideSprites)
        {
            foreach (Transform container in _AffectedContainers)
            {
                if (container == null)
                    continue;
                for (int ix = 0; ix < container.childCount; ix++)
                {
                    Transform child = container.GetChild(ix);
                    // Only direct children are tested by position, but renderers are taken from
                    // each child's whole subtree. This object itself is excluded.
                    if (IsTransformInAreas(child) && child != this.transform)
                    {
                        TargetSpriteRenderers.AddRange(child.GetComponentsInChildren<SpriteRenderer>(true));
                    }
                }
            }
        }
        if (OwnLevelObject != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusActivated, CheckBonus);
            SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusDeactivated, CheckBonus);
            // Applies the current bonus state at once instead of waiting for the next event.
            CheckBonus();
        }
    }

    public virtual void OnDisable()
    {
        UpdateAffectedObjects(true);
        if (_HideSprites)
        {
            Color color = Color.white;
            color.a = 1;
            foreach (SpriteRenderer renderer in TargetSpriteRenderers)
            {
                renderer.color = color;
            }
        }
        // The dispatcher may already be gone during scene teardown.
        if (OwnLevelObject != null && SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusActivated, CheckBonus);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusDeactivated, CheckBonus);
        }
    }

    public virtual void Update()
    {
        // Writes the alpha to the renderers on every frame the fade is on, so later colour changes
        // to them are overwritten.
        if (isActiveAndEnabled 
            && _HideSprites 
            && (SpritesAlpha - CurrentSpritesAlpha) != float.Epsilon)
        {
            Color c = Color.white;
            c.a = SpritesAlpha;
            foreach (SpriteRenderer renderer in TargetSpriteRenderers)
            {
                renderer.color = c;
            }
        }
    }

    private void UpdateAffectedObjects(bool show)
    {
        foreach (Transform container in _AffectedContainers)
        {
            if (container != null)
            {
                for (int ix = 0; ix < container.childCount; ix++)
                {
                    Transform child = container.GetChild(ix);
                    if (IsTransformInAreas(child) && child != this.transform)
                    {
                        LevelObject childObject = child.GetComponent<LevelObject>();
                        if (childObject != null)
                        {
                            childObject.Hidden = !show;
                        }
                    }
                }
            }
        }
    }

    private void CheckBonus(GameEvent gameEvent = null)
    {
        if (_HideSprites)
        {
            Level.Instance.GetActiveBonuses<ShowHiddenDropsBonus>(OwnLevelObject, ref _showHiddenDropsBonuses);
            if (_showHiddenDropsBonuses.Count > 0)
            {
                // This gives (0.4, 0.4, 0.4, 0.4), a dimmed, semi-transparent tint.
                SetRenderersColor(Color.Lerp(Color.clear, Color.white, 0.4f));
                SpritesAlpha = 1;
            }
            else
            {
                SpritesAlpha = 0;
                SetRenderersColor(Color.white);
            }
        }
    }

    private void SetRenderersColor(Color color)
    {
        foreach (SpriteRenderer renderer in OwnRenderers)
        {
            renderer.color = color;
        }
    }

    /// <summary>
    /// Returns false when _Areas is empty.
    /// </summary>
    protected bool IsTransformInAreas(Transform target)
    {
        foreach (HidingArea area in _Areas)
        {
            // Area positions are offsets from this object, with z forced to 0. With an area at
            // (1,2) and this object at (5,0,0), the centre is (6,2,0). A child at (6,3,0) is 1
            // away, which is inside a radius of 1.5. The test is strict, so a child exactly on the
            // radius is outside.
            if (Vector3.Distance(target.position, new Vector3(area.Position.x, area.Position.y, 0f) + transform.position) < area.Radius)
                return true;
        }
        return false;
    }
}
