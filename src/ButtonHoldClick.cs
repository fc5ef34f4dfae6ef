/*
 * Turns a button into a press-and-hold control. While the pointer is held, the image shows
 * pressedColor and a timer accumulates frame time; once the timer passes maxHoldTime, the Animator
 * plays "ShowButton" and the hold resets. Releasing early resets the timer and restores
 * normalColor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Animator), typeof(Image))]
public class ButtonHoldClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private float maxHoldTime;

    [SerializeField] private Color normalColor, pressedColor;

    private Animator animator;
    private Image image;

    private bool pointerDown;
    private float timerHold;

    void Start()
    {
        animator = GetComponent<Animator>();
        image = GetComponent<Image>();
    }

    void Update()
    {
        if (pointerDown)
        {
            image.color = pressedColor;
            timerHold += Time.deltaTime;
            
            if (timerHold > maxHoldTime)
            {
                if (animator != null)
                {
                    animator.Play("ShowButton");
                }
                // Reset clears pointerDown, so the animation plays once per hold; the color stays
                // pressed until the pointer is released.
                Reset();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Reset();
        image.color = normalColor;
    }

    private void Reset()
    {
        pointerDown = false;
        timerHold = 0;
    }
}
