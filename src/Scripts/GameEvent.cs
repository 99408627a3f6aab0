/*
 * Pairs an event type with an arbitrary payload object for dispatching.
 */
using UnityEngine;

public class GameEvent
{
    public GameEventType Type;
    public object Target;

    public GameEvent(GameEventType type, object target)
    {
        Type = type;
        Target = target;
    }
}
