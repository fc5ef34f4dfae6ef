/*
 * Forwards an image-pick request to a Java class by calling its static show method with the title,
 * output file name and maximum size.
 */
using UnityEngine;

namespace Kakera
{
    internal class PickerAndroid : IPicker
    {
        static readonly string PickerClass = "com.kakeragames.unimgpicker.Picker";

        public void Show(string title, string outputFileName, int maxSize)
        {
            // The using block disposes the Java class handle once the call returns.
            using (var picker = new AndroidJavaClass(PickerClass))
            {
                picker.CallStatic("show", title, outputFileName, maxSize);
            }
        }
    }
}
