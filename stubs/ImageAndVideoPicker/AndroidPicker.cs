// Stand-in for the ImageAndVideoPicker plugin (device gallery): answers with the image file the host chose
// (AndroidPicker.ChosenImage), cancels when none, fails when it cannot be read. Answers arrive on the frame loop.
using System.IO;
using UnityEngine;

namespace ImageAndVideoPicker
{
    public enum ImageOrientation { UNKNOWN, NORMAL, ROTATE_90, ROTATE_180, ROTATE_270, FLIP_HORIZONTAL, TRANSPOSE, FLIP_VERTICAL, TRANSVERSE }

    public static class PickerEventListener
    {
        public delegate void ImageSelectDelegate(string path, ImageOrientation orientation);
        public delegate void ImageLoadDelegate(string path, Texture2D tex, ImageOrientation orientation);
        public delegate void ErrorDelegate(string message);
        public delegate void CancelDelegate();

        public static event ImageSelectDelegate onImageSelect;
        public static event ImageLoadDelegate onImageLoad;
        public static event ErrorDelegate onError;
        public static event CancelDelegate onCancel;

        internal static void Answer(string path)
        {
            if (path == null) { onCancel?.Invoke(); return; }
            if (!File.Exists(path)) { onError?.Invoke("Could not open " + path); return; }
            onImageSelect?.Invoke(path, ImageOrientation.NORMAL);
            var tex = new Texture2D(2, 2);
            if (tex.LoadImage(File.ReadAllBytes(path))) onImageLoad?.Invoke(path, tex, ImageOrientation.NORMAL);
            else onError?.Invoke("Could not decode " + path);
        }
    }

    public static class AndroidPicker
    {
        // Host side: the file the user picks in the gallery (null: the user cancels).
        public static string ChosenImage;

        public static void BrowseImage(bool cropping, int aspectX, int aspectY)
        {
            string path = ChosenImage;
            PluginLoop.After(1, () => PickerEventListener.Answer(path));
        }
    }
}
