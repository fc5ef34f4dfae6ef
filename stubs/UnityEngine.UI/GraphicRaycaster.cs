// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (only named as a field type; no raycasts here).
namespace UnityEngine.UI
{
    public class GraphicRaycaster : MonoBehaviour { }
}
