/*
 * Button whose look and press animation can be switched off. DeactiveButton shows deactiveSprite,
 * disables the EventTrigger and stops the pointer triggers; ActiveButton restores all three.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image), typeof(EventTrigger))]
public class SmartButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public Sprite activeSprite, deactiveSprite;

    private bool interaction = true;
    /// <summary>
    /// Trigger names are hashed once per instance, so each pointer event passes an int.
    /// </summary>
    private readonly int highlightedAnim = Animator.StringToHash("Highlighted");
    private readonly int normalAnim = Animator.StringToHash("Normal");
    private readonly int pressAnim = Animator.StringToHash("Pressed");

    Animator anim;
    EventTrigger eventTrigger;
    Image imageButton;

    void Awake()
    {
        anim = GetComponent<Animator>();
        eventTrigger = GetComponent<EventTrigger>();
        imageButton = GetComponent<Image>();
    }

    public void DeactiveButton()
    {
        interaction = false;
        eventTrigger.enabled = false;
        imageButton.sprite = deactiveSprite;
    }

    public void ActiveButton()
    {
        interaction = true;
        eventTrigger.enabled = true;
        imageButton.sprite = activeSprite;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Disabling the EventTrigger does not stop this component's own pointer handlers, so the
        // interaction flag is what silences them.
        if (interaction)
            anim.SetTrigger(highlightedAnim);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (interaction)
            anim.SetTrigger(pressAnim);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (interaction)
            anim.SetTrigger(normalAnim);
    }
}
