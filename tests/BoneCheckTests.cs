using System.Reflection;
using UnityEngine;
using Xunit;

// The bone-check job: the first preview with a hat renderer logs whether its bone 1 is Head.
namespace MoreCosmetics.Tests
{
    public class BoneCheckTests
    {
        // Opens a preview whose hat renderer has bones of these names, or none without names.
        static string Preview(params string[] boneNames)
        {
            var skin = LocalSkin._instance = new GameObject().AddComponent<LocalSkin>();
            if (boneNames != null)
                skin._hatRenderer = new SkinnedMeshRenderer { bones = System.Array.ConvertAll(boneNames, n => new Transform { name = n }) };
            return Host.Capture(skin.EnablePreview);
        }

        static void ResetCheck() =>
            typeof(BoneCheckPatch).GetField("_checked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

        [Fact]
        public void HeadAtBoneOneIsLogged()
        {
            ResetCheck();
            Assert.Contains("Hat renderer bone 1 is Head, as expected", Preview("Hips", "Head"));
        }

        [Fact]
        public void CheckWaitsForAHatRendererRunsOnceAndWarnsOtherwise()
        {
            ResetCheck();
            Assert.Equal("", Preview(null));
            Assert.Contains("Hat renderer bone 1 is 'Spine', not Head", Preview("Hips", "Spine"));
            Assert.Equal("", Preview("Hips", "Head"));

            ResetCheck();
            Assert.Contains("Hat renderer bone 1 is 'missing', not Head", Preview("Hips"));
        }
    }
}
