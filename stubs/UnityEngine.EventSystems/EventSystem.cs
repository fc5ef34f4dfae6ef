// Stand-in for Unity's UnityEngine.EventSystems.EventSystem; the host plays the pointer (no raycasts here).
using System;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem s_Current;

        // Host: whether the pointer is over a UI object (IsPointerOverGameObject answers this).
        public static bool PointerOverUI;

        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        void OnEnable() { s_Current = this; }

        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }

        // Host: a press, release or click on a UI object, sent to its active and enabled handlers.
        public static void PointerDown(GameObject go) { Send<IPointerDownHandler>(go, (h, e) => h.OnPointerDown(e)); }
        public static void PointerUp(GameObject go) { Send<IPointerUpHandler>(go, (h, e) => h.OnPointerUp(e)); }
        public static void Click(GameObject go) { Send<IPointerClickHandler>(go, (h, e) => h.OnPointerClick(e)); }

        static void Send<T>(GameObject go, Action<T, PointerEventData> send) where T : class
        {
            if (!go || !go.activeInHierarchy) return;
            Engine.Run(() =>
            {
                foreach (var h in go.GetComponents<T>())
                    if (!(h is Behaviour b) || b.enabled) Host.Guard(() => send(h, new PointerEventData(current)));
            });
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
