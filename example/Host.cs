using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity's part: registers the scenes the game loads, starts the first one and runs frames at 60
/// per second of game time as the player's input asks.
/// </summary>
public static class Host
{
    public const string FirstScene = "MainMenu";

    public static void Start()
    {
        Engine.Reset();
        SceneManager.LoadScene(FirstScene);
        Engine.Frame();
    }

    /// <summary>One line of the player's input; false on quit.</summary>
    public static bool Input(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            default:
                Debug.LogWarning("Unknown input: " + line);
                break;
        }
        return true;
    }
}
