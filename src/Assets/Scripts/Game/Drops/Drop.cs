/*
 * A collectible drop that gathers itself: it plays a sound, reports to Level.AddDrop, raises
 * OnDropGathered, then disables its collider and its own component. Gathering is triggered by
 * mouse-over, by an AutoDropBonus being activated, or by the level ending. It is also triggered by
 * a timer started in OnEnable, which runs 0.5 seconds if an AutoDropBonus is already active and 30
 * seconds otherwise. Disabling the component runs OnDisable, which stops the timer and
 * unsubscribes from both events until the drop is enabled again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Drop : MonoBehaviour, IOnLevelMouseHandler
{
    [NonSerialized]
    public int DropCount;

    public delegate void DropGatheredDelegate(GameObject dropGameObject);

    [SerializeField]
    private string _ResourceType;
    public string ResourceType { get { return _ResourceType; } }
    private PolygonCollider2D Collider;
    private Animation DropAnimation;
    private Coroutine AutoCoroutine;
    private AudioData showSound;
    private AudioData hideSound;
    private HashSet<AutoDropBonus> _autoDropBonuses;
    public event DropGatheredDelegate OnDropGathered;

    public virtual void Awake()
    {
        _autoDropBonuses = new HashSet<AutoDropBonus>();
        Collider = gameObject.GetComponentInChildren<PolygonCollider2D>();
        DropAnimation = GetComponent<Animation>();
        showSound = Resources.Load<AudioData>("DropAppearSound");
        hideSound = Resources.Load<AudioData>("DropTakeSound");
    }

    public void OnEnable()
    {
        // The collider stays off for half a second, so a pointer already resting over the spawn
        // point cannot gather the drop instantly.
        Collider.enabled = false;
        StartCoroutine(EnableCollider());
        // Fills the reused set with the active AutoDropBonus instances, which decides which
        // timeout to start.
        Level.Instance.GetActiveBonuses<AutoDropBonus>(ref _autoDropBonuses);
        if (_autoDropBonuses.Count > 0)
        {
            AutoCoroutine = StartCoroutine(AutoBonusTimeout());
        }
        else
        {
            AutoCoroutine = StartCoroutine(DropTimeout());
        }

        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusActivated, OnBonus);
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelEnd, OnLevelEnd);
    }

    public void OnDisable()
    {
        if (AutoCoroutine != null)
        {
            StopCoroutine(AutoCoroutine);
        }

        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelEnd, OnLevelEnd);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusActivated, OnBonus);
        }
    }

    public void SetIndexInRow(int index)
    {
        // Maps the index cyclically onto clips named 1..N. With 3 clips, index 4 gives 4 - 1*3 = 1
        // and index 3 stays 3. Index 0 stays 0 because integer division truncates toward zero.
        index -= Mathf.FloorToInt((index - 1) / DropAnimation.GetClipCount())*DropAnimation.GetClipCount();
        DropAnimation.Play(index.ToString());
        SceneSingleton<AudioManager>.Instance.PlaySound(showSound);
    }

    public int GetOrder()
    {
        return int.MaxValue;
    }

	public void MouseOver()
	{
        StopCoroutine(AutoCoroutine);
        GatherDrop();
	}

    public void MouseOut()
    {
    }

    public Animation GetAnimation()
    {
        return DropAnimation;
    }

    private void OnBonus(GameEvent gameEvent)
    {
        // Only enabled drops react, and only to AutoDropBonus activations.
        if (isActiveAndEnabled && gameEvent.Target is AutoDropBonus)
        {
            StopCoroutine(AutoCoroutine);
            GatherDrop();
        }
    }

    private void OnLevelEnd(GameEvent gameEvent)
    {
        if (isActiveAndEnabled)
        {
            StopCoroutine(AutoCoroutine);
            GatherDrop();
        }
    }

    private IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(0.5f);
        Collider.enabled = true;
    }

    private IEnumerator AutoBonusTimeout()
    {
        yield return new WaitForSeconds(0.5f);
        GatherDrop();
    }

    private IEnumerator DropTimeout()
    {
        yield return new WaitForSeconds(30f);
        GatherDrop();
    }

    private void GatherDrop()
    {
        SceneSingleton<AudioManager>.Instance.PlaySound(hideSound);
        Level.Instance.AddDrop(this);
        if (OnDropGathered != null)
        {
            OnDropGathered(gameObject);
        }
        Collider.enabled = false;
        enabled = false;
    }
}
