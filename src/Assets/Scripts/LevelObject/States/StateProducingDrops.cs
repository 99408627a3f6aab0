/*
 * Drop-producing state. On activation it picks the drops for this cycle, hands them to the drops
 * component and starts a timer that shrinks with active speed-up bonuses. When the timer ends, a
 * short coroutine announces production, generates the drops and moves to the next state. In
 * Consistently mode DropsToProduce acts as a queue whose head's TotalCount is spent each cycle,
 * and an empty queue removes this state from its level object. Bonus events recompute the timer
 * while the state is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LevelObjectTimer))]
public class StateProducingDrops : StateWithDrops
{
    public int DropsID;
    // Скрыты ли первоначально ресурсы до бонуса
    [SerializeField]
    private bool DropsAreHidden;
    // Какой набор генерируемых ресурсов получим - сразу все или один из набора?
    [SerializeField]
    private DropsType ProducingType;
    // Список генерируемых ресурсов.
    [SerializeField]
    private List<DropToProduce> DropsToProduce;
    // Время генерации.
    [SerializeField]
    private float TimeToProduceDrops;

    private Coroutine _generateCoroutine;
    private HashSet<ShowHiddenDropsBonus> _activeBonuses;
    private HashSet<DropsSpeedUpBonus> _activeSpeedUpBonuses;
    // The drop whose count gathered in earlier plays is taken off already.
    private DropToProduce _gatheredTakenOff;

    // Ссылка на компонент отсчета.
    private LevelObjectTimer Timer;

    /// <summary>
    /// Hidden drops read as an empty list unless includeHidden is set or a ShowHiddenDropsBonus is
    /// active on this object; otherwise the serialized list itself is returned.
    /// </summary>
    public List<DropToProduce> GetDropsToProduce(bool includeHidden = false)
    {
        if (_activeBonuses == null)
        {
            _activeBonuses = new HashSet<ShowHiddenDropsBonus>();
        }
        Level.Instance.GetActiveBonuses<ShowHiddenDropsBonus>(LevelObject, ref _activeBonuses);
        if (!includeHidden && DropsAreHidden && _activeBonuses.Count == 0)
        {
            return new List<DropToProduce>();
        }
        else
        {
            return DropsToProduce;
        }
           
    }
    public void SetDropsToProduce(List<DropToProduce> newDrops)
    {
        DropsToProduce = newDrops;
    }
    public DropsType GetProducingType()
    {
        return ProducingType;
    }
    public void SetProducingType(DropsType newType)
    {
        ProducingType = newType;
    }
    public float GetTimeToProduceDrops()
    {
        return TimeToProduceDrops;
    }
    /// <summary>
    /// Sets the drops ID before anything is produced, makes this object the owner of each drop and
    /// queues each drop prefab for slow preloading.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        Drops.DropsID = DropsID;
        Timer = GetComponent<LevelObjectTimer>();
        foreach (DropToProduce drop in DropsToProduce)
        {
            drop.SetOwner(LevelObject);
            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(drop.DropPrefab, PrefabsCachePriority.Slowly);
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();
        List<DropToProduce> dropsToProduce = new List<DropToProduce>();
        // Если необходимо сгенерировать все ресурсы по списку.
        if (ProducingType == DropsType.All)
        {
            foreach (DropToProduce drop in DropsToProduce)
            {
                dropsToProduce.Add(drop);
            }
        }
        // Если необходимо один из ресурсов из списка.
        else if (ProducingType == DropsType.OneFromList)
        {
            // totalLength ends equal to the drop count, so each drop owns a unit-wide slice of the
            // random range. E.g. with three drops, a roll of 1.7 falls in slice [1, 2) and the
            // second drop is picked.
            float totalLength = 0;
            for (int i = 0; i < DropsToProduce.Count; i++)
            {
                totalLength += 1;
            }
            float randomIndex = Random.Range(0, totalLength);
            float cumulativeValue = 0;
            foreach (DropToProduce drop in DropsToProduce)
            {
                if (randomIndex < (cumulativeValue + 1) && randomIndex >= cumulativeValue)
                {
                    dropsToProduce.Add(drop);
                    break;
                }
                else
                {
                    cumulativeValue++;
                }
            }
        }
        else if (ProducingType == DropsType.Consistently)
        {
            if (DropsToProduce.Count > 0)
            {
                DropToProduce drop = DropsToProduce[0];
                if (drop.CountType == DropCountType.FiniteAtAll)
                {
                    // Profile-gathered amounts are subtracted only once per head drop, tracked by
                    // _gatheredTakenOff. E.g. TotalCount 10 with 4 gathered leaves 6, and a later
                    // activation with the same head skips this step.
                    drop.TotalCount -= drop != _gatheredTakenOff ? ProfileManager.GetCurrentProfile().GetDropGathered(DropsID, drop.Name) : 0;
                    _gatheredTakenOff = drop;
                    if (DropsToProduce[0].TotalCount <= 0)
                    {
                        DropsToProduce.RemoveAt(0);
                    }
                }
                if (DropsToProduce.Count == 0)
                {
                    _LevelObject.RemoveState(this);
                }
                else
                {
                    // Reserves this cycle's amount from the head's remaining total, e.g. 6 minus a
                    // GetDropCount of 2 leaves 4 for later cycles.
                    DropsToProduce[0].TotalCount -= DropsToProduce[0].GetDropCount();
                    dropsToProduce.Add(DropsToProduce[0]);
                }


            }            
            else
            {
                _LevelObject.RemoveState(this);
                return;
            }
        }

        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusActivated, OnBonus);
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.BonusDeactivated, OnBonus);

        Drops.SetDrops(dropsToProduce);
        _LevelObject.LevelObjectAnimator.SetFloat("AnimationTime", TimeToProduceDrops - AnimationLength);

        RefreshTimer();
    }

    /// <summary>
    /// Both activation and deactivation events land here, but only speed-up bonuses that affect
    /// this object recompute the timer.
    /// </summary>
    private void OnBonus(GameEvent gameEvent)
    {
        if (gameEvent.Target is DropsSpeedUpBonus && (gameEvent.Target as DropsSpeedUpBonus).IsLevelObjectAffected(LevelObject))
        {
            RefreshTimer();
        }
    }

    /// <summary>
    /// Multiplies every active DropsSpeedUpBonus modifier into one factor, speeds up the animator
    /// by it and restarts the timer at the progress already passed. E.g. 20 seconds with modifiers
    /// 2 and 1.5 becomes 20 / 3 ≈ 6.7 seconds.
    /// </summary>
    private void RefreshTimer()
    {
        float countSpeedModifier = 1;
        if (_activeSpeedUpBonuses == null)
        {
            _activeSpeedUpBonuses = new HashSet<DropsSpeedUpBonus>();
        }
        Level.Instance.GetActiveBonuses<DropsSpeedUpBonus>(LevelObject, ref _activeSpeedUpBonuses);
        foreach (DropsSpeedUpBonus bonus in _activeSpeedUpBonuses)
        {
            countSpeedModifier *= bonus.SpeedModifier;
        }

        _LevelObject.LevelObjectAnimator.speed = countSpeedModifier;
        Timer.StartTimer(TimeToProduceDrops / countSpeedModifier, Timer.PercentPassed, OnTimerComplete);
    }

    /// <summary>
    /// Unsubscribes only when the dispatcher still exists, then stops the timer and any pending
    /// generation coroutine.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusActivated, OnBonus);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.BonusDeactivated, OnBonus);
        }
        Timer.StopTimer();
        if (_generateCoroutine != null)
        {
            StopCoroutine(_generateCoroutine);
            _generateCoroutine = null;
        }
    }

    /// <summary>
    /// Обработчик таймера. Сгенерировать предметы.
    /// </summary>
    public void OnTimerComplete()
    {
        _generateCoroutine = StartCoroutine(GenerateDrops());
    }

    private IEnumerator GenerateDrops()
    {
        // The 0.1-second delay runs before the event and generation; OnDisable stops this
        // coroutine if the state is left meanwhile.
        yield return new WaitForSeconds(0.1f);
        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelObjectDropsProduced, this));
        Drops.GenerateDrops();
        // After generation a spent head is dropped, and an empty queue removes this state before
        // GotoNextState runs.
        if (ProducingType == DropsType.Consistently)
        {
            if (DropsToProduce.Count > 0 && DropsToProduce[0].TotalCount <= 0)
            {
                DropsToProduce.RemoveAt(0);
            }

            if (DropsToProduce.Count == 0)
            {
                _LevelObject.RemoveState(this);
            }
        }
        GotoNextState();
    }
}
