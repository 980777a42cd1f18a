/*
 * Receives a posted event with its type, the sending component and an optional parameter.
 */
using UnityEngine;

public interface IListener
{
    void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null);
}
