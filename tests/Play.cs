using UnityEngine;

/// <summary>
/// The player's input scripts the menu and mission tests share (the words the README lists, one
/// line each; "choose X" stands for pressing and releasing X).
/// </summary>
static class Play
{
    /// <summary>From the start: New Game, the Docks' first mission chosen, its start button held.</summary>
    public const string ToLevel = @"wait 3
choose secondary
look -33.69 0
wait 0.5
choose secondary
look 33.69 0
wait 0.5
press secondary
wait 1.5
release secondary
look 0 0
wait 4";

    /// <summary>Scan again (first person), walk up to the next objective and use it.</summary>
    const string UseNext = "choose secondary\nwait 2\npress up\nwait 1.25\nrelease up\nwait 0.5\nchoose primary\n";

    /// <summary>Scan (first person), then each objective in turn: walk up to it, use it, scan again.</summary>
    public const string Objectives = "choose secondary\nwait 6\n" + UseNext + "wait 1\nchoose secondary\nwait 5\n" + UseNext + "wait 1\nchoose secondary\nwait 5\n" + UseNext + "wait 8";

    /// <summary>Walks right into the live cable.</summary>
    public const string Die = @"press right
wait 1.5
release right
wait 3";

    public static void Input(string script)
    {
        foreach (string line in script.Split('\n'))
        {
            string[] words = line.Trim().Split(' ');
            if (words[0] == "choose")
            {
                Host.Input("press " + words[1]);
                Host.Input("wait 0.1");
                Host.Input("release " + words[1]);
                Host.Input("wait 0.5");
            }
            else
            {
                Host.Input(line);
            }
        }
    }

    /// <summary>Each line comes after the one before it (a printed line matches if it holds it).</summary>
    public static void InOrder(params string[] lines)
    {
        int at = 0;
        foreach (string line in lines)
        {
            at = Debug.Lines.FindIndex(at, l => l.Contains(line));
            Xunit.Assert.True(at >= 0, "missing in order: " + line);
        }
    }

    public static bool Shown(string name)
    {
        GameObject found = GameObject.Find(name);
        return found != null && found.activeInHierarchy;
    }
}
