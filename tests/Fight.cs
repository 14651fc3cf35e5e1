using System.Linq;
using UnityEngine;

/// <summary>
/// The player in a fight: swings the controller the way each new QTE prompt points and otherwise
/// punches (secondary, which also mashes) or holds back, until a line starting with a given text
/// is printed.
/// </summary>
static class Fight
{
    /// <summary>The last prompt answered.</summary>
    internal static int answered = -1;

    public static bool Until(string line, float seconds, bool punch)
    {
        int start = Debug.Lines.Count;
        for (float time = 0f; time < seconds; time += 0.3f)
        {
            if (Debug.Lines.Skip(start).Any(l => l.StartsWith(line)))
            {
                return true;
            }
            int prompt = Debug.Lines.FindLastIndex(l => l.StartsWith("[qte]") && l.Contains(" waggle "));
            if (prompt <= answered)
            {
                Play.Input(punch ? "press secondary\nwait 0.1\nrelease secondary\nwait 0.2" : "wait 0.3");
                continue;
            }
            answered = prompt;
            Play.Input(Swing(Debug.Lines[prompt].Substring(Debug.Lines[prompt].LastIndexOf(' ') + 1)));
        }
        return Debug.Lines.Skip(start).Any(l => l.StartsWith(line));
    }

    /// <summary>Answers the newest prompt the opposite way.</summary>
    public static void Wrong()
    {
        answered = Debug.Lines.FindLastIndex(l => l.StartsWith("[qte]") && l.Contains(" waggle "));
        string way = Debug.Lines[answered].Substring(Debug.Lines[answered].LastIndexOf(' ') + 1);
        Play.Input(Swing(way == "up" ? "down" : way == "down" ? "up" : way == "left" ? "right" : "left"));
    }

    /// <summary>A swing one way, back at rest before the saber can take the return for another.</summary>
    public static string Swing(string direction)
    {
        string tilt = direction == "up" ? "-30 0" : direction == "down" ? "30 0" : direction == "left" ? "0 -30" : "0 30";
        return "tilt " + tilt + " 0\nwait 0.1\ntilt 0 0 0\nwait 0.2";
    }
}
