/*
 * Plays endless-mode runs and checks how wave scores reach the leaderboard. The first test drives
 * the menus into the endless mission, clears two waves, and rebuilds the expected score from the
 * spawn lines logged during each wave. It then checks the whole log sequence through to the
 * leaderboard. A second Run on the same TestWorld starts the game again and reads the saved board
 * back. The second test feeds high scores straight to the persistence manager and opens the
 * leaderboard menu after each one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
    /// <summary>From the start: New Game, the Docks' endless mission chosen, its start button held.</summary>
    public const string ToEndless = "wait 3\nchoose secondary\nlook -33.69 12.51\nwait 0.5\nchoose secondary\nlook 33.69 0\nwait 0.5\npress secondary\nwait 1.5\nrelease secondary\nlook 0 0\nwait 4";

    /// <summary>On the main menu with a save: Continue, then the endless mission's panel.</summary>
    const string ToPanel = "look -26.57 0\nwait 0.5\nchoose secondary\nlook -33.69 12.51\nwait 0.5\nchoose secondary";

    /// <summary>
    /// Order matters: a thug's index here (0, 1, 2) sets both its score and its base health in the
    /// checks below.
    /// </summary>
    static readonly string[] Thugs = { "LightThug", "MediumThug", "HeavyThug" };

    [Fact]
    public void TwoWavesScoreTheirKillsTimesTheWaveAndTheScoreTakesItsPlaceOnTheLeaderboardsAfterARestartToo()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Random.InitState(5);
                Play.Input(ToEndless);
                // Paused and resumed before the first wave.
                Play.Input("choose home\nwait 1");
                Assert.True(Play.Shown("PauseMenu"));
                Play.Input("choose home\nwait 2");
                Play.Input("press up\nwait 1.5\nrelease up");
                int score = 0;
                for (int wave = 1; wave <= 2; wave++)
                {
                    // The log length is taken before the wave, so only spawn lines logged during
                    // this wave are counted.
                    int start = Debug.Lines.Count;
                    Assert.True(Fight.Until("[wave] WaveEnd shown", 90f, true));
                    string[] spawned = Debug.Lines.Skip(start).Where(l => l.StartsWith("[spawn]")).ToArray();
                    Assert.InRange(spawned.Length, 1, 3);
                    // Each spawned thug scores 400 plus 200 per index, times the wave number: a
                    // MediumThug and a HeavyThug in wave 2 give 2 × (600 + 800) = 2800.
                    score += wave * spawned.Sum(l => 400 + 200 * Thugs.ToList().FindIndex(t => l.Contains(t + "(Clone)")));
                    if (wave == 2)
                    {
                        // Health and attack grew by a half, and every second wave brings one QTE more.
                        Enemy thug = Object.FindObjectsOfType<Enemy>().First();
                        int type = System.Array.FindIndex(Thugs, t => thug.name.StartsWith(t));
                        // Base health is 30 plus 10 per index, so after the half increase the
                        // expected maxima are 45, 60 and 75 for light, medium and heavy.
                        Assert.Equal(1.5f * (30 + 10 * type), thug.GetComponent<HealthComponent>().MaxHealth);
                        Assert.Equal(2, thug.NumOfQTEsPerDefenseMax);
                    }
                }
                // Long enough for the run to end; the expected log below shows it closing with the
                // FinisherDeath animation before the score is placed.
                Host.Input("wait 80");
                Play.Input(ToPanel);

                Play.InOrder("[ui] WaveNumber: 1", "[ui] WaveCountdown: 2", "[ui] WaveCountdown: 0", "[spawn]", "[wave] WaveStart hidden", "[wave] WaveEnd shown",
                    "[ui] WaveNumber: 2", "[ui] WaveCountdown: 2", "[wave] WaveStart shown", "[ui] WaveCountdown: 0", "[wave] WaveStart hidden", "[wave] WaveEnd shown",
                    "[anim] ThirdPersonBatman FinisherDeath", "[ui] Place6: " + score, "[ui] PlayerScore: " + score, "[menu] LeaderboardMenu shown",
                    "[menu] YourScoreIndicator at Place6", "[scene] MainMenu loaded", "[ui] MissionType: Leaderboard", "[ui] Place6: " + score);
                Assert.Empty(Engine.Errors);
            });
            world.Run(() =>
            {
                Host.Start();
                Play.Input("wait 3\n" + ToPanel);
                // Index 5 is the sixth entry, the one the menu shows as Place6.
                int saved = Singleton<PeristantManager>.Instance.GetLeaderboards()[5];
                // The smallest possible total is one light thug in each wave: 400 × 1 + 400 × 2 =
                // 1200.
                Assert.True(saved >= 1200);
                Assert.Contains("[ui] Place6: " + saved, Debug.Lines);
            });
        }
    }

    [Fact]
    public void TheInGameLeaderboardShowsEachRunsBoardAndMarksOnlyAScoreThatPlaced()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 3");
                GameController menus = Singleton<GameController>.Instance;
                // Order matters: 0 does not place, 5000 takes the sixth slot from its starting
                // 1000, and the later 1000 falls below it, so only 5000 is marked.
                foreach (int score in new[] { 0, 5000, 1000 })
                {
                    Singleton<PeristantManager>.Instance.AddNewHighScore(score);
                    menus.ShowMenu(MenuType.Leaderboard);
                    Host.Input("wait 0.5");
                    Assert.Equal(score == 5000, Play.Shown("YourScoreIndicator"));
                    Assert.Equal(score == 0 ? "1000" : "5000", GameObject.Find("Place6").GetComponent<UnityEngine.UI.Text>().text);
                    // Menus are hidden between rounds so each round opens the leaderboard afresh.
                    menus.HideAllMenus(true);
                }
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
