// A plain stand-in for the Unity engine: scene loading; the host builds each scene from sceneLoaded.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene active;
        private static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // Called during a frame, the scene loads at the end of that frame.
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            if (!Engine.inFrame)
                LoadPending();
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = new Scene { name = pending };
            pending = null;
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToArray())
                Object.Destroy(go);
            Engine.loading = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            Engine.FinishLoading();
        }
    }
}
