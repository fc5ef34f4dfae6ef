// Stand-in for Unity's UnityEngine.AndroidJavaClass: there is no Java VM here. The one Java call the game makes, Kakera's
// gallery picker ("show"), answers the GameObject "Unimgpicker" with the image file the host chose, or fails when none.
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        // Host side: the file the user picks in the gallery (null: the pick fails).
        public static string ChosenImage;

        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className != "com.kakeragames.unimgpicker.Picker" || methodName != "show") return;
            string chosen = ChosenImage, outputFileName = (string)args[1];
            PluginLoop.After(1, () =>
            {
                var receiver = GameObject.Find("Unimgpicker");
                if (receiver == null) return;
                if (chosen == null || !File.Exists(chosen)) { receiver.SendMessage("OnFailure", "Failed to pick the image"); return; }
                Directory.CreateDirectory(Application.persistentDataPath);
                string path = Path.Combine(Application.persistentDataPath, outputFileName);
                File.Copy(chosen, path, true);
                receiver.SendMessage("OnComplete", path);
            });
        }

        public void Dispose() { }
    }
}
