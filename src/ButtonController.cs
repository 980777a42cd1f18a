/*
 * Drives a button's Animator from pointer hover: it sets the Highlighted trigger on enter and
 * Normal on exit, and plays the click sound on each click. Animation is skipped when no Animator
 * is assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonController : MonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerClickHandler
{
    public Animator animatorButton;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (animatorButton)
            animatorButton.SetTrigger("Highlighted");
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (animatorButton)
            animatorButton.SetTrigger("Normal");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioManager.Instance.SoundButtonClick();
    }
}
