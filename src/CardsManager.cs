using UnityEngine;

/// <summary>
/// Scene marker that NetworkItemsManager looks up; it holds no card logic.
/// </summary>
public class CardsManager : MonoBehaviour
{
}
