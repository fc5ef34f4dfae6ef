/*
 * Shows short-lived text labels above world positions on this canvas. Each call takes a Text from
 * a pool or instantiates the prefab under this transform, then places it minimumVerticalOffset
 * above the point. It then starts a coroutine that, over totalDuration, scales the label, moves it
 * toward a random offset and fades its color to clear, each through its own AnimationCurve. When
 * the time runs out, the label is deactivated and pushed back onto the pool for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class FloatingTextSpawner : MonoBehaviour
{
    [SerializeField]
    private float totalDuration = 5;

    [SerializeField]
    private float scale = 1;
    [SerializeField]
    private AnimationCurve scaleAC = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private float minimumVerticalOffset = 1;

    /// <summary>
    /// x and y are the minimum and maximum passed to Random.Range for the upward travel in local
    /// units; horizontalDisplacement works the same way sideways.
    /// </summary>
    [SerializeField]
    private Vector2 verticalDisplacement = new Vector2(1, 6);
    [SerializeField]
    private Vector2 horizontalDisplacement = new Vector2(-2, 2);

    [SerializeField]
    private AnimationCurve verticalMotionAC = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private AnimationCurve colorFadeAC = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    GameObject floatingTextPrefab = null;

    /// <summary>
    /// Holds idle labels; a popped label is reactivated, and a label is pushed back only when its
    /// animation ends.
    /// </summary>
    Stack<Text> textPool = new Stack<Text>();

    public void ShowFloatingTextAt(Vector3 worldPosition, string text, Color color, string prefix = "", string suffix = "")
    {
        Text points = null;

        if(textPool.Count > 0)
        {
            points = textPool.Pop();
            points.gameObject.SetActive(true);
        }
        else
            points = Instantiate(floatingTextPrefab, transform).GetComponent<Text>();

        points.text = prefix + text + suffix;

        // This sets world space, while the coroutine animates in local space starting from the
        // resulting local position.
        points.transform.position = worldPosition + Vector3.up * minimumVerticalOffset;

        StartCoroutine(ShowFloatingText(points, text, color));
    }

    IEnumerator ShowFloatingText(Text points, string text, Color startColor)
    {
        float timeEllapsed = 0;
        float currentRatio = 0;

        Vector3 localStartPosition = points.transform.localPosition;
        Vector3 localEndPosition = localStartPosition
                                + Vector3.up * Random.Range(verticalDisplacement.x, verticalDisplacement.y)
                                + Vector3.right * Random.Range(horizontalDisplacement.x, horizontalDisplacement.y);

        float duration = totalDuration;

        // Because the ratio is computed before adding deltaTime and the loop checks <=, each
        // evaluated ratio lies between 0 and 1. With totalDuration 5, scale 1 and linear curves,
        // at 2.5 s the ratio is 0.5, so the label is at half scale, halfway to its end point and
        // half faded.
        while (timeEllapsed <= duration)
        {
            currentRatio = timeEllapsed / duration;

            // Update scale ratio
            points.transform.localScale = Vector3.one * scale * scaleAC.Evaluate(currentRatio);

            // Update position ratio
            points.transform.localPosition = Vector3.Lerp(localStartPosition, localEndPosition, verticalMotionAC.Evaluate(currentRatio));

            // Update color ratio
            points.color = Color.Lerp(startColor, Color.clear, colorFadeAC.Evaluate(currentRatio));

            timeEllapsed += Time.deltaTime;

            yield return null;
        }

        points.gameObject.SetActive(false);
        textPool.Push(points);
    }
}
