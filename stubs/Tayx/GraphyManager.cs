// Stand-in for the Graphy performance monitor's manager (Tayx.Graphy.GraphyManager): only its nested enums are used.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }
        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
    }
}
