/*
 * Start resets Engine and every watch table, registers a builder for each scene name, hooks the
 * per-frame printing, loads the first scene and runs one frame. Scene builders and the watch
 * classes register objects through Watch, WatchScroll, WatchSpawns and WatchFade. PrintWatched
 * then polls all of them after every frame and prints only changes. Input turns one typed command
 * into an Engine.Run call, a BridavikController call or a Headset call.
 */
using System.Collections.Generic;
using System.Globalization;
using Devices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity's part: registers the scenes the game loads, starts the first one and runs frames at 60
/// per second of game time, and turns the player's input into the controller's and the headset's
/// own signals. Menus shown or hidden and the black fade are printed as a player sees them.
/// </summary>
public static class Host
{
    public const string FirstScene = MainMenuScene.Name;

    /// <summary>
    /// The last visibility of each watched object; the tag it prints with is kept alongside.
    /// </summary>
    static readonly Dictionary<GameObject, bool> watched = new Dictionary<GameObject, bool>();
    static readonly Dictionary<GameObject, string> watchTags = new Dictionary<GameObject, string>();
    /// <summary>
    /// The three scroll tables share keys: the step, the tag and the last local height.
    /// </summary>
    static readonly Dictionary<Transform, float> scrolls = new Dictionary<Transform, float>();
    static readonly Dictionary<Transform, string> scrollTags = new Dictionary<Transform, string>();
    static readonly Dictionary<Transform, float> scrollHeights = new Dictionary<Transform, float>();
    static readonly List<System.Type> spawnTypes = new List<System.Type>();
    /// <summary>
    /// Every object already reported, across all spawn types; entries are never removed, so an
    /// object is announced once.
    /// </summary>
    static readonly HashSet<Object> spawned = new HashSet<Object>();
    static Material fade;
    /// <summary>
    /// The last alpha read and the last state printed, compared in PrintWatched.
    /// </summary>
    static float fadeAlpha;
    static string fadeState;

    public static void Start()
    {
        // The tables are cleared after Engine.Reset, so a second Start begins with nothing watched
        // or spawned.
        Engine.Reset();
        watched.Clear();
        watchTags.Clear();
        scrolls.Clear();
        scrollTags.Clear();
        scrollHeights.Clear();
        spawnTypes.Clear();
        spawned.Clear();
        BridavikController.Instance = new BridavikController();
        Headset.Look(0f, 0f);
        SceneManager.Register(MainMenuScene.Name, MainMenuScene.Build);
        SceneManager.Register(Core.Name, Core.Build);
        SceneManager.Register(FirmwareScene.Name, FirmwareScene.Build);
        // The controller's calibration screen is not in the game's code: an empty scene.
        SceneManager.Register("3DCalibration", () => { });
        SceneManager.Register(MissionScene.Name, MissionScene.Build);
        SceneManager.Register(MissionScene.Art, MissionScene.BuildArt);
        SceneManager.Register(EndlessScene.Name, EndlessScene.Build);
        SceneManager.Register(TutorialScene.Name, TutorialScene.Build);
        Engine.FrameEnded += PrintWatched;
        // PrintCoreUp runs on every scene load but prints only for the core scene.
        SceneManager.sceneLoaded += PrintCoreUp;
        SceneManager.LoadScene(FirstScene);
        Engine.Frame();
    }

    static void PrintCoreUp(Scene scene, LoadSceneMode mode)
    {
        if (scene.path == Core.Name)
        {
            Engine.Print("core", "save " + (SaveManager.HasLoaded ? "loaded" : "not loaded") + "; managers up: " + string.Join(", ", Managers()));
        }
    }

    static IEnumerable<string> Managers()
    {
        // Each manager singleton is looked up; those that come back null are left out of the
        // printed list.
        MonoBehaviour[] managers = { Singleton<CoreManager>.Instance, Singleton<GameController>.Instance, Singleton<ToyBLE>.Instance, Singleton<InputEvents>.Instance, Singleton<ControlSaber>.Instance, Singleton<PeristantManager>.Instance, Singleton<SaveManager>.Instance, Singleton<GameManager>.Instance, Singleton<AudioManager>.Instance, Singleton<VOManager>.Instance };
        foreach (MonoBehaviour manager in managers)
        {
            if (manager != null)
            {
                yield return manager.GetType().Name;
            }
        }
    }

    /// <summary>Prints "[tag] name shown/hidden" when the object's visibility changes.</summary>
    public static void Watch(GameObject target, string tag)
    {
        // The visibility at registration is the baseline, so only later changes print. Watching
        // again replaces the tag and the baseline.
        watched[target] = target.activeInHierarchy;
        watchTags[target] = tag;
    }

    /// <summary>Prints "[tag] name at Y" each time the object's local height passes a multiple of step.</summary>
    public static void WatchScroll(Transform target, string tag, float step)
    {
        scrolls[target] = step;
        scrollTags[target] = tag;
        // For example, with step 1, a move from 0.4 to 1.2 prints and one from 1.2 to 1.9 does
        // not.
        scrollHeights[target] = target.localPosition.y;
    }

    /// <summary>Prints "[spawn] name at position" for each new live component of the type.</summary>
    public static void WatchSpawns(System.Type type)
    {
        // Adding a type twice has no effect, so each spawn is still printed once.
        if (!spawnTypes.Contains(type))
        {
            spawnTypes.Add(type);
        }
    }

    public static void WatchFade(Material overlay)
    {
        fade = overlay;
        // Starting at alpha 0 and "clear" means an overlay that is already clear prints nothing.
        fadeAlpha = 0f;
        fadeState = "clear";
    }

    static void PrintWatched()
    {
        // Iterates over a copy of the keys, because the loop removes entries.
        foreach (GameObject target in new List<GameObject>(watched.Keys))
        {
            if (target == null)
            {
                watched.Remove(target);
                continue;
            }
            bool shown = target.activeInHierarchy;
            if (shown != watched[target])
            {
                watched[target] = shown;
                Engine.Print(watchTags[target], target.name + (shown ? " shown" : " hidden"));
            }
        }
        foreach (KeyValuePair<Transform, float> scroll in new List<KeyValuePair<Transform, float>>(scrolls))
        {
            if (scroll.Key == null)
            {
                // A destroyed scroll target is skipped and keeps its entry.
                continue;
            }
            float y = scroll.Key.localPosition.y;
            // Compares whole multiples of step, so crossing zero also prints: Floor(-0.5) is -1,
            // while Floor(0.3) is 0.
            if (Mathf.Floor(y / scroll.Value) != Mathf.Floor(scrollHeights[scroll.Key] / scroll.Value))
            {
                // One decimal in invariant culture, so 1.26 prints as "1.3" whatever the locale.
                Engine.Print(scrollTags[scroll.Key], scroll.Key.name + " at " + y.ToString("0.0", CultureInfo.InvariantCulture));
            }
            scrollHeights[scroll.Key] = y;
        }
        foreach (System.Type type in spawnTypes)
        {
            // FindObjectsOfType returns only active objects, so an object is announced once it is
            // first active. Each registered type must be a Component, or the cast below throws.
            foreach (Object found in Object.FindObjectsOfType(type))
            {
                if (spawned.Add(found))
                {
                    Transform at = ((Component)found).transform;
                    Engine.Print("spawn", at.name + " at " + at.position);
                }
            }
        }
        if (fade != null)
        {
            // The overlay's alpha: 1 is black, 0 is clear; only a change of state is printed.
            float alpha = fade.GetColor("_FadeColor").a;
            // Alpha at 1 or more is black and at 0 or less is clear. Otherwise rising alpha gives
            // "to black", falling alpha gives "in", and an unchanged alpha keeps the state. For
            // example, alpha 0, 0.3, 0.3, 1, 0.6 prints "to black", "black", "in".
            string state = alpha >= 1f ? "black" : alpha <= 0f ? "clear" : alpha > fadeAlpha ? "to black" : alpha < fadeAlpha ? "in" : fadeState;
            if (state != fadeState)
            {
                Engine.Print("fade", state);
                fadeState = state;
            }
            fadeAlpha = alpha;
        }
    }

    /// <summary>One line of the player's input; false on quit.</summary>
    public static bool Input(string line)
    {
        // Splitting on spaces and dropping empty entries lets extra spaces pass; a blank line is
        // ignored. Each command's arguments must be present, or indexing words throws.
        string[] words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        BridavikController controller = BridavikController.Instance;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Engine.Run(Number(words[1]));
                break;
            case "press":
                controller.Press(words[1]);
                break;
            case "release":
                controller.Release(words[1]);
                break;
            case "tilt":
                controller.Tilt(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "look":
                Headset.Look(Number(words[1]), Number(words[2]));
                break;
            case "battery":
                // The level is truncated, so "battery 12.7" sets 12.
                controller.SetBattery((int)Number(words[1]));
                break;
            case "disconnect":
                controller.PowerOff();
                break;
            case "connect":
                controller.PowerOn();
                break;
            default:
                // An unknown command is printed and input goes on; only "quit" returns false.
                Engine.Print("input", "unknown: " + line);
                break;
        }
        return true;
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same in every locale; a non-numeric word throws.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
