using HarmonyLib;
using Xunit;

// The start job: the mod loader adds Plugin, which patches the game and logs that it loaded.
namespace MoreCosmetics.Tests
{
    public class StartTests
    {
        [Fact]
        public void AddingPluginLogsAndPatchesTheGame()
        {
            Assert.Contains("More Cosmetics loaded", Host.StartLog);
            foreach (var method in new[] { AccessTools.Method(typeof(SkinManager), nameof(SkinManager.Awake)),
                                           AccessTools.Method(typeof(LocalSkin), nameof(LocalSkin.EnablePreview)) })
                Assert.Contains(Harmony.GetPatchInfo(method).Postfixes, p => p.owner == Plugin.Guid);
        }
    }
}
