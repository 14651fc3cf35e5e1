using UnityEngine;
using Xunit;

public class SaveTests
{
    static void StartManagers()
    {
        GameObject managers = new GameObject("Managers");
        managers.AddComponent<PeristantManager>().ProgressionUnlockTable = ScriptableObject.CreateInstance<BatmanUnlockTable>();
        managers.AddComponent<SaveManager>();
    }

    [Fact]
    public void SaveManagerWritesTheSaveAndLoadsItBackAfterARestart()
    {
        using (TestWorld world = new TestWorld())
        {
            world.Run(() =>
            {
                StartManagers();
                Singleton<PeristantManager>.Instance.LevelFinished("Docks_Mission_1_Base");
                Singleton<SaveManager>.Instance.Save();
            });
            world.Run(() =>
            {
                StartManagers();
                Assert.True(Singleton<PeristantManager>.Instance.CheckIfItemIsUnlocked("Docks_Mission_1_Base"));
                Assert.False(Singleton<PeristantManager>.Instance.CheckIfItemIsUnlocked("Docks_Mission_2_Base"));
            });
        }
    }
}
