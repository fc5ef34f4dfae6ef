// Stand-in for the Facebook SDK example scenes' base (Facebook.Unity.Example.MenuBase, Constants): an IMGUI menu drawn in OnGUI;
// a button is "pressed" when the host put its label in Pressed (it is taken on the next draw).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        /// <summary>Host side: labels of the buttons the player pressed.</summary>
        public static readonly HashSet<string> Pressed = new HashSet<string>();

        protected abstract void GetGui();

        void OnGUI() => GetGui();

        protected bool Button(string label) => Pressed.Remove(label);

        protected void LabelAndTextField(string label, ref string text) { }

        protected void HandleResult(IResult result) => Debug.Log(result == null ? "Null Response" : result.ToString());
    }

    public static class Constants
    {
        // This build runs on a desktop, not a phone.
        public static bool IsMobile => false;
    }
}
