/*
 * Resets this UI element to its local origin each time it is enabled, then moves it upward by
 * scrollSpeed every frame.
 */
using UnityEngine;

public class AutoScroll : MonoBehaviour
{
    [SerializeField]
    private float scrollSpeed = 2f;
    RectTransform rectTransform;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
    void OnEnable()
    {
        rectTransform.localPosition = Vector3.zero;
    }
    private void Update()
    {
        transform.Translate(Vector3.up * scrollSpeed);
    }
}
