// Stand-in for UnityEngine.SceneManagement.SceneManager and UnityEngine.AsyncOperation (Unity engine): a scene load asks the host to build the scene.
using UnityEngine;

namespace UnityEngine
{
    /// <summary>A scene load that is already done (the host builds the scene when told).</summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Records the scene on Engine.RequestedScene and raises Engine.SceneRequested; the host rebuilds it.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            return new AsyncOperation();
        }
    }
}
