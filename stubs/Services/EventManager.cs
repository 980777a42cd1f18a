// Stand-in for the ads / in-app purchase plugin's event bus. It only delivers what is triggered:
// nothing here ever completes a purchase or a rewarded ad, so billing answers unpaid unless a
// test reports a purchase itself.
using System;
using System.Collections.Generic;

public enum ServiceEvent
{
    HOME,
    PLAYER_DEAD,
    GAMEOVER,
    WINGAME
}

public enum ServiceCallBackEvent
{
    REWARD_SUCCESS
}

public static class EventManager
{
    static readonly Dictionary<object, Action> listeners = new Dictionary<object, Action>();
    static Action<int> iapConsume;
    static Action<int> iapNoneConsume;

    public static void StartListening<T>(T eventName, Action listener)
    {
        listeners.TryGetValue(eventName, out Action current);
        listeners[eventName] = current + listener;
    }

    public static void TriggerEvent<T>(T eventName)
    {
        if (listeners.TryGetValue(eventName, out Action current))
            current?.Invoke();
    }

    public static void IapConsumeStartListening(Action<int> listener) { iapConsume += listener; }
    public static void IapConsumeStopListening(Action<int> listener) { iapConsume -= listener; }
    public static void IapNoneConsumeStartListening(Action<int> listener) { iapNoneConsume += listener; }

    /// <summary>A completed purchase of pack `order`, as the store would report it.</summary>
    public static void ReportPurchase(int order, bool consumable)
    {
        (consumable ? iapConsume : iapNoneConsume)?.Invoke(order);
    }

    public static void Reset()
    {
        listeners.Clear();
        iapConsume = null;
        iapNoneConsume = null;
    }
}
