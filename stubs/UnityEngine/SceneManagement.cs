// Stand-in for Unity's SceneManager: scenes are loaded by name (Single or Additive) by running the
// builder the host registered for that name, then sceneLoaded fires; DontDestroyOnLoad objects
// survive a Single load.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene only queues a load, and nothing is built until ProcessLoads runs the builder
    /// registered for that name. A Single load first unloads every loaded scene, while the
    /// DontDestroyOnLoad scene is never in the loaded list and so survives.
    /// </summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        static int nextHandle;

        public readonly int Handle = ++nextHandle;
        public string Name;
        public string Path;
        public int BuildIndex = -1;
        public bool Loaded = true;
    }

    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        internal SceneData Data
        {
            get { return data; }
        }

        public string name
        {
            get { return data == null ? null : data.Name; }
        }

        public string path
        {
            get { return data == null ? null : data.Path; }
        }

        public int buildIndex
        {
            get { return data == null ? -1 : data.BuildIndex; }
        }

        public bool isLoaded
        {
            get { return data != null && data.Loaded; }
        }

        public int handle
        {
            get { return data == null ? 0 : data.Handle; }
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects())
            {
                if (go.sceneData == data && go.tr.parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.data == b.data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.data != b.data;
        }

        public override bool Equals(object other)
        {
            return other is Scene && (Scene)other == this;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        static SceneData active;
        static SceneData building;

        internal static SceneData DontDestroyScene;
        internal static float LevelLoadTime;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Host side: the code that builds a scene's content when the game loads it by this name.</summary>
        public static void Register(string sceneName, Action builder)
        {
            if (!builders.ContainsKey(sceneName))
            {
                buildOrder.Add(sceneName);
            }
            builders[sceneName] = builder;
        }

        internal static void Reset()
        {
            buildOrder.Clear();
            builders.Clear();
            loaded.Clear();
            pending.Clear();
            sceneLoaded = null;
            building = null;
            LevelLoadTime = 0f;
            DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad" };
            active = new SceneData { Name = "Untitled", Path = string.Empty };
            loaded.Add(active);
        }

        internal static SceneData SceneForNewObjects
        {
            get { return building ?? active; }
        }

        public static int sceneCount
        {
            get { return loaded.Count; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(active);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !loaded.Contains(scene.Data))
            {
                return false;
            }
            active = scene.Data;
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData data in loaded)
            {
                if (data.Name == name || data.Path == name)
                {
                    return new Scene(data);
                }
            }
            return new Scene(null);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(sceneName, mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Queue(buildOrder[sceneBuildIndex], mode);
        }

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            PendingLoad load = new PendingLoad { Name = sceneName, Mode = mode, Operation = new AsyncOperation() };
            pending.Add(load);
            return load.Operation;
        }

        public static bool UnloadScene(int sceneBuildIndex)
        {
            foreach (SceneData data in loaded.ToArray())
            {
                if (data.BuildIndex == sceneBuildIndex)
                {
                    Unload(data);
                    return true;
                }
            }
            return false;
        }

        public static bool UnloadScene(string sceneName)
        {
            Scene scene = GetSceneByName(sceneName);
            return UnloadScene(scene);
        }

        /// <summary>
        /// The only loaded scene is unloaded here too, which leaves sceneCount at zero and the
        /// active scene pointing at the unloaded one, unlike Unity, which refuses to unload the
        /// last loaded scene.
        /// </summary>
        public static bool UnloadScene(Scene scene)
        {
            if (scene.Data == null || !loaded.Contains(scene.Data))
            {
                return false;
            }
            Unload(scene.Data);
            return true;
        }

        static void Unload(SceneData data)
        {
            // Objects destroyed by the unload already see their scene as no longer loaded.
            GameObject[] roots = new Scene(data).GetRootGameObjects();
            data.Loaded = false;
            foreach (GameObject root in roots)
            {
                Engine.DestroyNow(root);
            }
            loaded.Remove(data);
            if (active == data && loaded.Count > 0)
            {
                active = loaded[0];
            }
        }

        internal static void ProcessLoads()
        {
            while (pending.Count > 0)
            {
                PendingLoad load = pending[0];
                pending.RemoveAt(0);
                LoadNow(load);
            }
        }

        static void LoadNow(PendingLoad load)
        {
            string key = load.Name;
            if (!builders.ContainsKey(key))
            {
                foreach (string registered in buildOrder)
                {
                    if (ShortName(registered) == load.Name)
                    {
                        key = registered;
                    }
                }
            }
            // A name with no registered builder still loads. In Single mode every loaded scene is
            // unloaded and an empty scene of that name becomes active, unlike Unity, which logs an
            // error and leaves the loaded scenes as they are.
            if (load.Mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in loaded.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData data = new SceneData { Name = ShortName(key), Path = key, BuildIndex = buildOrder.IndexOf(key) };
            loaded.Add(data);
            if (load.Mode == LoadSceneMode.Single || active == null || !loaded.Contains(active))
            {
                active = data;
                LevelLoadTime = Time.time;
            }
            Action builder;
            Engine.BeginDeferWake();
            building = data;
            try
            {
                if (builders.TryGetValue(key, out builder))
                {
                    builder();
                    Debug.Print("scene", load.Name + " loaded");
                }
                else
                {
                    Debug.Print("scene", load.Name + " loaded empty: no content is registered under that name");
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = null;
                Engine.EndDeferWake();
            }
            load.Operation.done = true;
            if (sceneLoaded != null)
            {
                // As in Unity, an exception in a handler is logged and the player goes on.
                try
                {
                    sceneLoaded(new Scene(data), load.Mode);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static string ShortName(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }
    }
}
