/*
 * Event hub that maps each EVENT_TYPE to a list of IListener objects. Components register with
 * AddListener, and PostNotification calls OnEvent on that type's listeners in registration order.
 * After each scene load, listeners that compare equal to null are pruned, along with event types
 * left empty. The instance is created on first access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventGame : MonoBehaviour
{
    private static EventGame instance;

    public static EventGame Instance
    {

        get
        {
            if (instance == null)
            {
                instance = SingletonManager.AddComponent<EventGame>();
            }
            return instance;
        }

        // Assignments are ignored, so the instance only ever comes from the getter.
        set { }
    }

    Dictionary<EVENT_TYPE, List<IListener>> Listeners = new Dictionary<EVENT_TYPE, List<IListener>>();

    /// <summary>
    /// Duplicates are not checked, so a listener added twice receives each event twice.
    /// </summary>
    public void AddListener(EVENT_TYPE Event_Type, IListener Listener)
    {
        List<IListener> ListenList = null;
        if (!Listeners.TryGetValue(Event_Type, out ListenList))
        {
            ListenList = new List<IListener>();
            ListenList.Add(Listener);
            Listeners.Add(Event_Type, ListenList);
            return;
        }
        ListenList.Add(Listener);
    }

    public void PostNotification(EVENT_TYPE Event_Type, Component Sender, object Param = null)
    {
        List<IListener> ListenList = null;
        if (!Listeners.TryGetValue(Event_Type, out ListenList))
        {
            return;
        }
        for (int i = 0; i < ListenList.Count; i++)
        {
            // Skips listeners that compare equal to null, such as Unity objects that were
            // destroyed but not yet pruned.
            if (!ListenList[i].Equals(null))
            {
                ListenList[i].OnEvent(Event_Type, Sender, Param);
            }
        }
    }

    /// <summary>
    /// removes the event generally called when scene is changed
    /// </summary>
    /// <param name="Event_Type"></param>
    public void RemoveEvent(EVENT_TYPE Event_Type)
    {
        Listeners.Remove(Event_Type);
    }

    /// <summary>
    /// removes listeners that no longer exist and events left without listeners
    /// </summary>
    public void RemoveRedundancies()
    {
        Dictionary<EVENT_TYPE, List<IListener>> NewListeners = new Dictionary<EVENT_TYPE, List<IListener>>();

        // A new dictionary is filled instead of removing keys during the foreach, which would
        // invalidate the enumerator. The inner loop runs backward so that RemoveAt does not skip
        // the entry after a removed one.
        foreach (KeyValuePair<EVENT_TYPE, List<IListener>> Item in Listeners)
        {
            for (int i = Item.Value.Count - 1; i >= 0; i--)
            {
                if (Item.Value[i].Equals(null))
                {
                    Item.Value.RemoveAt(i);
                }
            }

            if (Item.Value.Count > 0)
            {
                NewListeners.Add(Item.Key, Item.Value);
            }
        }
        Listeners = NewListeners;
    }

    void OnLevelWasLoaded()
    {
        RemoveRedundancies();
    }
}
