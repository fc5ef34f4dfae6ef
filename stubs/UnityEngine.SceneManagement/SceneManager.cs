// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are builders the host registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get; internal set; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static readonly List<(string name, int index, Action builder)> scenes = new List<(string, int, Action)>();
        static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static void Register(string name, int buildIndex, Action builder)
        {
            scenes.RemoveAll(s => s.name == name || s.index == buildIndex);
            scenes.Add((name, buildIndex, builder));
        }
        public static Scene GetActiveScene() => active;
        public static int sceneCountInBuildSettings => scenes.Count;

        public static void LoadScene(string sceneName) => Load(scenes.FindIndex(s => s.name == sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => Load(scenes.FindIndex(s => s.index == sceneBuildIndex), "#" + sceneBuildIndex);

        static void Load(int i, string what)
        {
            if (i < 0) { Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings."); return; }
            var s = scenes[i];
            Action load = () =>
            {
                foreach (var g in Engine.Live().Where(g => g.transform.parent is null && !g.ddol)) Engine.DestroyNow(g);
                var old = active;
                if (old.IsValid()) { old.isLoaded = false; Raise(sceneUnloaded, h => h(old)); }
                active = new Scene { name = s.name, buildIndex = s.index, isLoaded = true };
                Engine.Build(s.builder);
                Raise(sceneLoaded, h => h(active, LoadSceneMode.Single));
            };
            // When Engine.depth is 0 the load runs at once here, whereas Unity finishes LoadScene
            // in the next frame; otherwise it is stored in Engine.pendingLoad.
            if (Engine.depth > 0) Engine.pendingLoad = load; else Engine.Run(load);
        }
        static void Raise<T>(T ev, Action<T> call) where T : Delegate
        {
            if (ev != null) foreach (T h in ev.GetInvocationList()) Host.Guard(() => call(h));
        }

        internal static void Reset() { scenes.Clear(); active = default; }
    }
}
