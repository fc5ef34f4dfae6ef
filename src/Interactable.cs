using System.Collections;
using UnityEngine;

/// <summary>
/// Base of everything on the map that can touch something else: items, characters and groups.
/// </summary>
public abstract class Interactable : MonoBehaviour
{
    /// <summary>
    /// This object touched other. Subclasses decide what that does.
    /// </summary>
    public virtual void OnCollidedWith(Interactable other)
    {
    }

    /// <summary>
    /// Returns the object to its pool after delay seconds.
    /// </summary>
    public void Recycle(float delay = 0f)
    {
        if (delay <= 0f) gameObject.Recycle();
        else StartCoroutine(RecycleAfter(delay));
    }

    private IEnumerator RecycleAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.Recycle();
    }

    void OnTriggerEnter(Collider other)
    {
        Interactable interactable = other.GetComponentInParent<Interactable>();
        if (interactable != null && interactable != this) OnCollidedWith(interactable);
    }
}
