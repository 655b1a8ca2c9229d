// Stand-in for Unity's SceneManager and NavMeshAgent. The host sets the build list; a load unloads
// every object of the scene, and the new scene's content is the host's part.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        private static readonly List<string> buildScenes = new List<string>();
        private static int active;
        private static int pending = -1;
        private static int pendingFrames;

        /// <summary>Host call: the scenes of the build settings, in build order; the first is active.</summary>
        public static void SetBuildScenes(params string[] names)
        {
            buildScenes.Clear();
            buildScenes.AddRange(names);
            active = 0;
            pending = -1;
        }

        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active, name = active < buildScenes.Count ? buildScenes[active] : "" };
        }

        // The scene switches at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
            pendingFrames = 0;
        }

        // The scene switches at the end of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = buildScenes.IndexOf(sceneName);
            pendingFrames = Engine.inFrame ? 1 : 0;
            return new AsyncOperation();
        }

        internal static void EndFrame()
        {
            if (pending < 0 || pendingFrames-- > 0) return;
            Engine.UnloadScene();
            active = pending;
            pending = -1;
        }
    }
}

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
    }
}
