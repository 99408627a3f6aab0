/*
 * Scene-scoped event hub that keeps one multicast delegate per GameEventType. Listeners are
 * combined into or removed from that delegate. DispatchEvent calls every listener for the event's
 * type synchronously, in the order they subscribed. The dictionary is created in Init, which the
 * SceneSingleton setter runs; until then all calls are silently ignored.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Object = System.Object;

public class GameEventDispatcher : SceneSingleton<GameEventDispatcher>
{
    public delegate void GameEventDelegate(GameEvent levelEvent);

    private Dictionary<GameEventType, GameEventDelegate> Delegates;

    protected override void Init()
    {
        Delegates = new Dictionary<GameEventType, GameEventDelegate>();
    }

    public void ClearListeners()
    {
        Delegates.Clear();
    }

    public void AddEventListener(GameEventType eventType, GameEventDelegate eventDelegate)
    {
        if (Delegates != null)
        {
            if (!Delegates.ContainsKey(eventType))
            {
                Delegates.Add(eventType, null);
            }
            // Adding the same delegate twice makes it fire twice per dispatch.
            Delegates[eventType] = (GameEventDelegate) Delegate.Combine(Delegates[eventType], eventDelegate);
        }
    }

    public void RemoveEventListener(GameEventType eventType, GameEventDelegate eventDelegate)
    {
        if (Delegates != null && Delegates.ContainsKey(eventType))
        {
            // Removing the last listener leaves a null value under the key, which DispatchEvent
            // checks for.
            Delegates[eventType] = (GameEventDelegate) Delegate.Remove(Delegates[eventType], eventDelegate);
        }
    }

    public void DispatchEvent(GameEvent gameEvent)
    {
        if (Delegates != null && Delegates.ContainsKey(gameEvent.Type) && Delegates[gameEvent.Type] != null)
        {
            // An exception thrown by one listener stops the listeners after it.
            Delegates[gameEvent.Type](gameEvent);
        }
    }
}
