using UnityEngine;

/// <summary>
/// The tutorial arrow, anchored to the top or bottom centre like QuickHelpView.
/// </summary>
public class ArrowView : MonoBehaviour
{
    /// <summary>
    /// direction holds Euler angles; the tips use 0, 90 or -90 about z.
    /// </summary>
    public void SetArrowView(Vector2 position, Vector3 direction, bool isTop)
    {
        RectTransform rect = GetComponent<RectTransform>();
        float anchorY = isTop ? 1 : 0;
        rect.anchorMin = new Vector2(0.5f, anchorY);
        rect.anchorMax = new Vector2(0.5f, anchorY);
        rect.pivot = new Vector2(0.5f, anchorY);
        rect.anchoredPosition = position;
        rect.localRotation = Quaternion.Euler(direction.x, direction.y, direction.z);

        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
    }
}
