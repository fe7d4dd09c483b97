// Stand-in for Unity's engine: the player loop, which the host runs one frame at a time, and the
// scenes of the build, which the host lists with the code that builds each one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frameCount;
        internal static Scene DontDestroyScene;
        internal static Scene activeScene;
        internal static (string name, System.Action build)[] buildScenes = { };
        internal static int pendingLoad = -1;

        // Drops every object and scene, then builds the scene `first` of the build at once.
        public static void Load(int first, params (string name, System.Action build)[] scenes)
        {
            foreach (GameObject go in objects.ToList())
                MarkDestroyed(go);
            coroutines.Clear();
            destroyQueue.Clear();
            frameCount = 0;
            Time.deltaTime = 0f;
            Time.now = 0;
            Input.EndFrame();
            Input.SetTouches();
            Application.hasQuit = false;
            DontDestroyScene = new Scene("DontDestroyOnLoad", -1);
            buildScenes = scenes;
            Open(first);
        }

        // One frame: pending Starts, Updates, coroutines, then deferred destroys and a scene load.
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;

            List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.enabledNow && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.enabledNow && behaviour.started)
                    behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.Ready)
                    coroutine.Step();
            }
            Input.EndFrame();

            // Only GameObjects are destroyed here. Any other queued object is dropped, so a
            // destroyed component stays on its object, unlike in Unity, which removes it at the
            // end of the frame.
            foreach (GameObject go in destroyQueue.OfType<GameObject>().ToList())
                DestroyNow(go);
            destroyQueue.Clear();

            if (pendingLoad >= 0)
            {
                foreach (GameObject go in objects.Where(o => o.transform.parent == null && o.scene == activeScene).ToList())
                    DestroyNow(go);
                Open(pendingLoad);
            }
        }

        private static void Open(int index)
        {
            pendingLoad = -1;
            activeScene = new Scene(buildScenes[index].name, index);
            buildScenes[index].build();
        }

        // The scripts destroy only whole objects.
        private static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy)
                go.ForHierarchy(b => b.Disable());
            go.transform.SetParent(null);
            MarkDestroyed(go);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component component in go.components)
                component.destroyed = true;
            foreach (Transform child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(o => o.transform.parent == null && o.ownScene == this).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        // Loads at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingLoad = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            // A name missing from the build gives index -1, so no load is queued and nothing is
            // logged. Unity logs an error in this case.
            LoadScene(System.Array.FindIndex(Engine.buildScenes, s => s.name == sceneName));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.ownScene = scene;
        }
    }
}
