/*
 * Loads a scene list additively one scene at a time, then sets the active scene and fires
 * level-started callbacks. Start's coroutine waits until the static CurrentLoader slot is free,
 * claims it, gathers the localized names of scenes not yet loaded and loads the first. Each
 * sceneLoaded for the head of the list removes that name and loads the next. When the list is
 * empty it unhooks, sets the active scene, runs queued subscribers and frees the slot for the next
 * loader.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine.Events;

public class MultiSceneLoader : MonoBehaviour
{
    public event OnLevelStartedDelegate OnCurrentLevelStarted;

    public static MultiSceneLoader Instance;

    /// <summary>
    /// Subscribers arriving after loading has finished are called at once; earlier ones are queued
    /// until StartCurrentLevel.
    /// </summary>
    public void SuscribeToOnLevelStarted(OnLevelStartedDelegate OnStarted)
    {
        if (MultiSceneLoaded)
        {
            OnStarted();
        }
        else
        {
            OnCurrentLevelStarted += OnStarted;
        }
    }

    public void StartCurrentLevel()
    {
        if (OnCurrentLevelStarted != null)
        {
            OnCurrentLevelStarted();
            OnCurrentLevelStarted = null;
        }
    }

    static MultiSceneLoader CurrentLoader = null;

    public bool FinishedLoading
    {
        get { return _FinishedLoading; }
    }

    public bool DebugLanguage = false;
    public SystemLanguage DebugSystemLanguage;

    public bool LogMultiSceneInfo = false;

    public string ActiveSceneName;

    public BriveLor.BuildSceneList SceneList;
    List<string> AsyncSceneLoadList = new List<string>();

    bool _FinishedLoading;

    bool MultiSceneLoaded;

    void MultiSceneLog(string Log)
    {
    }

    public bool HasSceneList()
    {
        return (SceneList != null);
    }

    void Awake()
    {
        Instance = this;
    }

    public static bool DoesExist()
    {
        return (Instance != null);
    }

    public List<string> GetAllScenes()
    {
        return SceneList.SceneNames;
    }

    public SystemLanguage GetCurrentLanguage()
    {
        return DebugLanguage ? DebugSystemLanguage : Application.systemLanguage;
    }

    void GatherScenesToLoad()
    {
        // Cleared so the list holds only this run's names; with no scene list it stays empty and
        // LoadNextScene finishes at once.
        AsyncSceneLoadList.Clear();
        if (!HasSceneList())
        {
            Debug.LogError("Multi Scene Loader has no scene list.", gameObject);
            return;
        }

        var CurrentLanguage = GetCurrentLanguage();
        var AllScenes = GetAllScenes();

        for (int SceneNameIndex = 0; SceneNameIndex < AllScenes.Count; SceneNameIndex++)
        {
            var SceneName = SceneList.GetLocalizedSceneName(AllScenes[SceneNameIndex], CurrentLanguage);
            bool IsSceneLoaded = false;
            // A scene already open counts only if fully loaded; a matching name that is still
            // loading is queued again.
            for (int SceneCheckIndex = 0; SceneCheckIndex < SceneManager.sceneCount; SceneCheckIndex++)
            {
                var Scene = SceneManager.GetSceneAt(SceneCheckIndex);
                if (Scene.name == SceneName)
                {
                    IsSceneLoaded = Scene.isLoaded;
                    break;
                }
            }

            if (!IsSceneLoaded)
            {
                AsyncSceneLoadList.Add(SceneName);
            }
        }
    }

    void OnSceneLoaded(Scene LoadedScene, LoadSceneMode mode)
    {
        // Only the scene at the head of the list advances the queue; any other load, including
        // another loader's scenes, is ignored.
        if (AsyncSceneLoadList != null && AsyncSceneLoadList.Count > 0 && LoadedScene.name == AsyncSceneLoadList[0])
        {
            AsyncSceneLoadList.RemoveAt(0);
            LoadNextScene();
        }
    }

    void LoadNextScene()
    {
        if (AsyncSceneLoadList.Count > 0)
        {
            MultiSceneLog("LoadNextScene: Loading Scene: " + AsyncSceneLoadList[0]);
            // The chain advances only when this exact name arrives through sceneLoaded.
            SceneManager.LoadScene(AsyncSceneLoadList[0], LoadSceneMode.Additive);
        }
        else
        {
            OnFinishedLoadingScenes();
        }
    }

    void OnFinishedLoadingScenes()
    {
        // Unhooked first so later scene loads by other code do not touch this loader's list.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        if (!string.IsNullOrEmpty(ActiveSceneName))
        {
            for (int SceneCheckIndex = 0; SceneCheckIndex < SceneManager.sceneCount; SceneCheckIndex++)
            {
                var FinalScene = SceneManager.GetSceneAt(SceneCheckIndex);
                if (FinalScene.name == ActiveSceneName)
                {
                    MultiSceneLog("Setting active scene to: " + FinalScene.name);
                    SceneManager.SetActiveScene(FinalScene);
                    break;
                }
            }
        }

        // Set before StartCurrentLevel so callbacks subscribing during it run immediately instead
        // of being queued and then cleared.
        MultiSceneLoaded = true;

        StartCurrentLevel();

        MultiSceneLog("Done Loading scenes");
        _FinishedLoading = true;

        // Frees the static slot so a waiting loader's coroutine can proceed on its next frame.
        CurrentLoader = null;
    }

    IEnumerator WaitForOtherSceneLoaders()
    {
        bool WaitedForOtherLoaders = false;

        // The static slot serialises loaders across scenes: this polls each frame until the
        // previous loader finishes.
        while (CurrentLoader != null)
        {
            WaitedForOtherLoaders = true;
            MultiSceneLog("Wait For Other Scene Loaders");
            yield return 0;
        }

        if (WaitedForOtherLoaders)
        {
            MultiSceneLog("Done waiting for other Loaders. Now loading.");

        }
        else
        {
            MultiSceneLog("No other loaders are loading. Now loading");
        }

        CurrentLoader = this;

        // Hooked before the first load so that load's sceneLoaded event is not missed.
        SceneManager.sceneLoaded += OnSceneLoaded;
        GatherScenesToLoad();
        LoadNextScene();
    }

    void Start()
    {
        MultiSceneLog("Start Multi Scene Loader");

        StartCoroutine(WaitForOtherSceneLoaders());
    }
}
