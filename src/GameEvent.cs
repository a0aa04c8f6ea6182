/*
 * Holds the global game events as static fields, so any script can raise or listen without a
 * reference; Home raises the enter and exit events, and MainScene and FogMask listen.
 */
using UnityEngine.Events;

public static class GameEventManager
{
    public static GameEvent Event_Scene_EnterHome = new GameEvent();
    public static GameEvent Event_Scene_ExitHome = new GameEvent();

    public static GameEvent<Happiness> Event_Player_HappinessChanged = new GameEvent<Happiness>();
    public static GameEvent Event_Player_Die = new GameEvent();
}

/// <summary>
/// Thin subclasses of UnityEvent with no members of their own.
/// </summary>
public class GameEvent : UnityEvent
{
}

public class GameEvent<T0> : UnityEvent<T0>
{
}

public class GameEvent<T0, T1> : UnityEvent<T0, T1>
{
}
