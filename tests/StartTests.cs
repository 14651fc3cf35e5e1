/*
 * Starts the game, waits five seconds of scripted time, then checks that the core scene, save
 * data, game controller, toy connection and main menu are all up, with no engine errors logged.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameReachesItsMainMenuWithTheCoreManagersUp()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                Host.Start();
                Host.Input("wait 5");

                Assert.Contains("[scene] _Scenes/Core loaded", Debug.Lines);
                Assert.True(SaveManager.HasLoaded);
                Assert.True(Singleton<GameController>.DoesExist() && Singleton<ToyBLE>.Instance.isDeviceConnected);
                Assert.True(GameObject.Find("MainMenuScreen").activeInHierarchy);
                // GameObject.Find returns null for a missing or inactive object, so the menu must
                // show NewGameClean and have no active Continue.
                Assert.Null(GameObject.Find("Continue"));
                Assert.NotNull(GameObject.Find("NewGameClean"));
                Assert.Contains("[fade] clear", Debug.Lines);
                Assert.Empty(Engine.Errors);
            });
        }
    }
}
