using System.Collections;
using UnityEngine;

/// <summary>
/// Moves a material's grayscale amount toward a target over time: 0 is full colour, 1 is grey. The
/// amount is shown as a tint from white to grey.
/// </summary>
public class MaterialLerpGrayscaleOvertime : MonoBehaviour
{
    [SerializeField] private Material material = null;
    [SerializeField] private float duration = 0.5f;

    private float amount;
    private Coroutine lerping;

    public void LerpOver(float target)
    {
        if (lerping != null) StopCoroutine(lerping);
        lerping = StartCoroutine(Lerp(amount, target));
    }

    private IEnumerator Lerp(float from, float to)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            SetAmount(Mathf.Lerp(from, to, elapsed / duration));
            yield return null;
        }
        SetAmount(to);
        lerping = null;
    }

    private void SetAmount(float value)
    {
        amount = value;
        if (material != null) material.color = Color.Lerp(Color.white, Color.gray, amount);
    }
}
