/*
 * Each time Engine.FrameEnded fires, Print compares what a player can see with what it recorded on
 * the previous call, and prints only the differences. It checks the BatmanController singleton
 * first, then every Enemy, then every QTEUIElement. All the remembered values live in static
 * dictionaries keyed by instance id, so they persist between calls. Start must run once before
 * anything is printed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints what a player sees of Batman and the enemies, one line per change: the animation each
/// fighter plays ("[anim] Brawler(Clone) Punch"), Batman's health as his bar shows it, the camera he
/// is seen through, an enemy shown, hidden or removed, the QTE prompts and their results, and the
/// attack reminder shown or hidden.
/// </summary>
public static class CombatWatch
{
    // By instance id: a destroyed object equals nothing, not even itself.
    static readonly Dictionary<int, KeyValuePair<int, float>> states = new Dictionary<int, KeyValuePair<int, float>>();
    /// <summary>
    /// Keeps the Enemy reference so Unity's overloaded == can later report it destroyed, while the
    /// int key still works.
    /// </summary>
    static readonly Dictionary<int, Enemy> enemies = new Dictionary<int, Enemy>();
    /// <summary>
    /// Names are cached at first sighting, because a destroyed enemy's name can no longer be read
    /// when "removed" is printed.
    /// </summary>
    static readonly Dictionary<int, string> names = new Dictionary<int, string>();
    /// <summary>
    /// New entries start at true, because FindObjectsOfType only returns active objects, so a newly
    /// found enemy is always shown.
    /// </summary>
    static readonly Dictionary<int, bool> shownEnemies = new Dictionary<int, bool>();
    /// <summary>
    /// The last Prompt string per element; null means nothing of the prompt is visible.
    /// </summary>
    static readonly Dictionary<int, string> prompts = new Dictionary<int, string>();
    static BatmanController batman;
    /// <summary>
    /// The last health reported; it is reset to MaxHealth for each new controller, so starting at
    /// full health prints nothing.
    /// </summary>
    static float health;

    public static void Start()
    {
        // Removing before adding keeps Print subscribed once, however often Start runs.
        Engine.FrameEnded -= Print;
        Engine.FrameEnded += Print;
    }

    static void Print()
    {
        PrintBatman();
        // Only ids not seen before are recorded, so an existing enemy keeps its first name and
        // tracked visibility.
        foreach (Enemy found in Object.FindObjectsOfType<Enemy>())
        {
            if (!enemies.ContainsKey(found.GetInstanceID()))
            {
                enemies[found.GetInstanceID()] = found;
                names[found.GetInstanceID()] = found.name;
                shownEnemies[found.GetInstanceID()] = true;
            }
        }
        // Iterates over a copy of the keys, because destroyed enemies are removed from the
        // dictionary inside the loop.
        foreach (int id in new List<int>(enemies.Keys))
        {
            Enemy enemy = enemies[id];
            // Unity's == null is true for a destroyed object; all three tables drop the id, so its
            // name is printed only once.
            if (enemy == null)
            {
                Engine.Print("enemy", names[id] + " removed");
                enemies.Remove(id);
                names.Remove(id);
                shownEnemies.Remove(id);
                continue;
            }
            bool shown = enemy.gameObject.activeInHierarchy;
            if (shown != shownEnemies[id])
            {
                shownEnemies[id] = shown;
                Engine.Print("enemy", names[id] + (shown ? " shown" : " hidden"));
            }
            // A hidden enemy's animator fails the activeInHierarchy test in PrintState, so its
            // state is forgotten and the first frame after it reappears only records.
            PrintState(enemy.GetComponent<Animator>());
        }
        foreach (QTEUIElement element in Object.FindObjectsOfType<QTEUIElement>())
        {
            string seen = Prompt(element);
            string before;
            // TryGetValue leaves before null for an element not seen yet, so an element first seen
            // with nothing visible prints nothing.
            prompts.TryGetValue(element.GetInstanceID(), out before);
            if (seen != before)
            {
                prompts[element.GetInstanceID()] = seen;
                // A prompt that disappears is recorded as null but not printed.
                if (seen != null)
                {
                    // The QTE's parent object names the prompt, with "(Clone)" stripped; for
                    // example "Foo(Clone)" prints "Foo waggle up".
                    Engine.Print("qte", element.transform.parent.name.Replace("(Clone)", string.Empty) + " " + seen);
                }
            }
        }
    }

    static void PrintBatman()
    {
        if (!Singleton<BatmanController>.DoesExist())
        {
            return;
        }
        BatmanController controller = Singleton<BatmanController>.Instance;
        // True on the first call and whenever the singleton is a new object, for example after a
        // reload; the health bars and reminder are then watched again.
        if (controller != batman)
        {
            batman = controller;
            health = controller.HealthComp.MaxHealth;
            Host.Watch((GameObject)Editor.Get(controller, "CombatHealthBar"), "health");
            Host.Watch((GameObject)Editor.Get(controller, "NoncombatHealthBar"), "health");
            UserFeedbackEventSystem reminder = controller.GetComponent<UserFeedbackEventSystem>();
            if (reminder != null)
            {
                Host.Watch((GameObject)Editor.Get(reminder, "FeedbackGameObject"), "hint");
            }
        }
        float now = controller.HealthComp.GetCurrentHealth();
        // Health is neither compared nor stored until Intialized() is true, so a change made
        // earlier is printed once it is; for example, MaxHealth 100 and a hit to 80 print "name
        // 80/100".
        if (now != health && controller.Intialized())
        {
            health = now;
            Engine.Print("health", controller.name + " " + now + "/" + controller.HealthComp.MaxHealth);
        }
        // While the attack object is inactive, PrintState is not called, so the last recorded
        // state stays and is compared against once it is active again.
        if (controller.BatmanAttackComp.gameObject.activeInHierarchy)
        {
            PrintState(controller.BatmanAttackComp.animator);
        }
    }

    /// <summary>The state an animator entered since the last frame, or restarted; its clip is named after it.</summary>
    static void PrintState(Animator animator)
    {
        AnimatorClipInfo[] clips = animator.GetCurrentAnimatorClipInfo(0);
        // The animator is forgotten, so when it next has a clip its state is only recorded, not
        // printed.
        if (clips.Length == 0 || !animator.gameObject.activeInHierarchy)
        {
            states.Remove(animator.GetInstanceID());
            return;
        }
        AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
        KeyValuePair<int, float> before;
        bool known = states.TryGetValue(animator.GetInstanceID(), out before);
        // Prints on a new state hash, or on the same state whose normalizedTime went down. For
        // example, 0.9 then 0.05 is a restart and prints. A looping state counts on past 1 and
        // prints nothing.
        if (known && (before.Key != info.fullPathHash || info.normalizedTime < before.Value))
        {
            Engine.Print("anim", animator.name + " " + clips[0].clip.name);
        }
        // Always recorded, so the first sighting (known false) only sets the baseline.
        states[animator.GetInstanceID()] = new KeyValuePair<int, float>(info.fullPathHash, info.normalizedTime);
    }

    /// <summary>The prompt's arrow and the direction it points, the mash prompt, or the result mark.</summary>
    static string Prompt(QTEUIElement element)
    {
        // The result marks are checked before the base arrow, so they win while the arrow is still
        // active.
        if (element.SuccessElementPrefab.activeSelf)
        {
            return "success";
        }
        if (element.FailElementPrefab.activeSelf)
        {
            return "fail";
        }
        if (!element.BaseElementPrefab.activeSelf)
        {
            return null;
        }
        if (element.GetComponentInParent<QTEEventButtonMash>() != null)
        {
            return "mash";
        }
        // eulerAngles.z lies in [0, 360). Rounding to quarter turns maps 0 to up, 90 to left, 180
        // to down and 270 to right. 268 gives 2.98, rounds to 3, right. 350 gives 3.89, rounds to
        // 4, and % 4 turns it into 0, up.
        float z = element.BaseElementPrefab.transform.localRotation.eulerAngles.z;
        string[] directions = { "up", "left", "down", "right" };
        return "waggle " + directions[Mathf.RoundToInt(z / 90f) % 4];
    }
}
