/*
 * Keeps a group of level objects producing the same drops. On enable it collects each object's
 * StateProducingDrops, copies the first one's drop list and producing type to the rest, and
 * subscribes to the drops-produced event. Whenever a member of the group produces drops, its
 * current drop list is pushed to every member, including itself.
 */
using System.Collections.Generic;
using UnityEngine;


public class DropsSynchronization : MonoBehaviour
{
    [SerializeField]
    private List<LevelObject> SynchronizedObjects;
    private List<StateProducingDrops> StatesProducingDrops;

    public void OnEnable()
    {
        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectDropsProduced, OnDropsProduced);
        StatesProducingDrops = new List<StateProducingDrops>();
        for (int i = 0; i < SynchronizedObjects.Count; i++)
        {
            StatesProducingDrops.Add(SynchronizedObjects[i].GetStateComponentByType<StateProducingDrops>());
            if (i > 0)
            {
                StatesProducingDrops[i].SetDropsToProduce(StatesProducingDrops[0].GetDropsToProduce(true));
                StatesProducingDrops[i].SetProducingType(StatesProducingDrops[0].GetProducingType());
            }
        }
    }

    void OnDisable()
    {
        // Guarded because the scene singleton can be null here, such as during teardown.
        if (SceneSingleton<GameEventDispatcher>.Instance != null)
        {
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectDropsProduced, OnDropsProduced);
        }
    }

    private void OnDropsProduced(GameEvent gameEvent)
    {
        StateProducingDrops sender = gameEvent.Target as StateProducingDrops;
        // Events from objects outside this group are ignored.
        if (StatesProducingDrops.Contains(sender))
        {
            for (int i = 0; i < StatesProducingDrops.Count; i++)
            {
                StatesProducingDrops[i].SetDropsToProduce(sender.GetDropsToProduce(true));
            }
        }
    }
}
