/*
 * Picks an image through a platform picker and turns the picker's named messages into C# events.
 * Show delegates to the picker. Results come back through OnComplete or OnFailure, which raise
 * Completed or Failed.
 */
using UnityEngine;

namespace Kakera
{
    internal class PickerUnsupported : IPicker
    {
        public void Show(string title, string outputFileName, int maxSize)
        {
            var message = "Unimgpicker is not supported on this platform.";
            Debug.LogError(message);
            // The failure reaches the component by SendMessage on a GameObject found by the name
            // "Unimgpicker". If no such object exists, only the log entry remains.
            var obj = GameObject.Find("Unimgpicker");
            if (obj != null)
            {
                obj.SendMessage("OnFailure", message);
            }
        }
    }

    public class Unimgpicker : MonoBehaviour
    {
        public delegate void ImageDelegate(string path);
        public delegate void ErrorDelegate(string message);

        public event ImageDelegate Completed;
        public event ErrorDelegate Failed;

        /// <summary>
        /// The field initializer always picks the Android picker, so PickerUnsupported is not
        /// selected here.
        /// </summary>
        IPicker picker = new PickerAndroid();

        public void Show(string title, string outputFileName, int maxSize)
        {
            picker.Show(title, outputFileName, maxSize);
        }

        /// <summary>
        /// Invoked by name through messages. With no subscribers the null check makes it a no-op.
        /// </summary>
        void OnComplete(string path)
        {
            if (Completed != null)
            {
                Completed(path);
            }
        }

        void OnFailure(string message)
        {
            if (Failed != null)
            {
                Failed(message);
            }
        }
    }
}
