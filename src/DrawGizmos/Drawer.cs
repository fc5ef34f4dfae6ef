#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace DrawGizmos
{
    public static class Drawer
    {
        public static void DrawCircle(Transform transform,Color color,float radius)
        {
#if UNITY_EDITOR
            Handles.color = color;
            Handles.DrawWireArc(transform.position, transform.up, transform.right, 360, radius);
#endif
        }

        public static void DrawCircle(Vector3 position, Color color, float radius)
        {
#if UNITY_EDITOR
            Handles.color = color;
            Handles.DrawWireArc(position, Vector3.up, Vector3.right, 360, radius);
#endif
        }
    }
}
