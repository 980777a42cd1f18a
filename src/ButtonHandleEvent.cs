/*
 * Relays UI pointer enter, exit and click on this object to three C# events. Each handler does
 * nothing when its event has no subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonHandleEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,IPointerClickHandler {

	public HandleButon typeHanle;

	public event OnButtonHandleEvent OnHandleEventEnter;
	public event OnButtonHandleEvent OnHandleEventExit;
	public event OnButtonHandleEvent OnHandleEventClick;

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(OnHandleEventEnter!=null)
		{
			OnHandleEventEnter();
		}
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		if (OnHandleEventExit != null)
		{
			OnHandleEventExit();
		}
	}
	public void OnPointerClick(PointerEventData eventData)
	{
		if (OnHandleEventClick != null)
		{
			OnHandleEventClick();
		}
	}
}
