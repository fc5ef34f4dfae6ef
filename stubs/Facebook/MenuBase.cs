// Stand-in for the Facebook SDK example scenes' base (Facebook.Unity.Example.MenuBase, Constants): an IMGUI menu; no one clicks here.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected abstract void GetGui();

        void OnGUI() => GetGui();

        protected bool Button(string label) => false;

        protected void LabelAndTextField(string label, ref string text) { }

        protected void HandleResult(IResult result) => Debug.Log(result == null ? "Null Response" : result.ToString());
    }

    public static class Constants
    {
        // This build runs on a desktop, not a phone.
        public static bool IsMobile => false;
    }
}
