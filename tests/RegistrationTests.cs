/*
 * Checks that the plug-in builds its embedded cosmetics once and adds each one to the game's
 * matching static list. It uses two paths: waking SkinManager through Host, as the game does, and
 * calling private static methods of Cosmetics by reflection. Lists pairs index i with
 * Cosmetics.Loaded[i], so its entries must follow the loaded order. The game's lists are static
 * and shared by all tests, so a test that adds an entry removes it again.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The registration job: the embedded cosmetics are built once and added to the game's lists.
namespace MoreCosmetics.Tests
{
    public class RegistrationTests
    {
        // In the order the placeholders' order fields give.
        static readonly System.Collections.Generic.List<OutfitMeshInfo>[] Lists =
            { SkinManager._allOutfits, SkinManager._allHats, SkinManager._allAccessories };

        static T CallPrivate<T>(string name, params object[] args)
        {
            // Runs Host's static constructor, so the plug-in is added before any private method is
            // called directly.
            Host.Start();
            return (T)typeof(Cosmetics).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        [Fact]
        public void WakingAddsEachEmbeddedCosmeticOnceToItsKindsList()
        {
            // Two wakes, as a scene reload gives, must still leave one entry per cosmetic.
            Host.WakeSkinManager();
            Host.WakeSkinManager();

            Assert.Equal(new[] { "outfit", "hat", "accessory" }, Cosmetics.Loaded.Select(l => l.data.kind));
            for (int i = 0; i < Lists.Length; i++)
                Assert.Single(Lists[i], e => e.Mesh == Cosmetics.Loaded[i].mesh);
            // After registration, each seen-flag array must be as long as its list.
            Assert.Equal(Lists.Select(l => l.Count),
                new[] { SkinManager.SeenOutfits.Length, SkinManager.SeenHats.Length, SkinManager.SeenAccesories.Length });
        }

        [Fact]
        public void BuildMirrorsXFlipsWindingAndBindsBones()
        {
            // Three vertices, (1,2,3), (4,5,6) and (7,8,9). Vertex 1 mirrored on x is (-4,5,6),
            // and triangle 0,1,2 is rewound to 0,2,1. Bones and weights go in pairs per vertex, so
            // vertex 1 takes bones 4 and 5.
            var xyz = new float[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            var data = new CosmeticData
            {
                positions = xyz, normals = xyz, uv0 = new float[6], uv3 = new float[6], slot = new float[3],
                triangles = new[] { 0, 1, 2 },
                bones = new[] { 2, 3, 4, 5, 6, 7 },
                weights = new[] { 0.5f, 0.5f, 0.25f, 0.75f, 1f, 0f }
            };
            var mesh = CallPrivate<Mesh>("Build", data, new Matrix4x4[0]);

            Assert.Equal(new Vector3(-4, 5, 6), mesh.vertices[1]);
            Assert.Equal(mesh.vertices, mesh.normals);
            Assert.Equal(new[] { 0, 2, 1 }, mesh.triangles);
            Assert.Equal(new BoneWeight { boneIndex0 = 4, weight0 = 0.25f, boneIndex1 = 5, weight1 = 0.75f }, mesh.boneWeights[1]);

            // Weights of any other length bind every vertex wholly to the head bone.
            data.weights = new[] { 1f };
            mesh = CallPrivate<Mesh>("Build", data, new Matrix4x4[0]);
            Assert.All(mesh.boneWeights, w => Assert.Equal(new BoneWeight { boneIndex0 = 1, weight0 = 1f }, w));
        }

        [Fact]
        public void BindPosesComeFromAStockHatElseTheMeasuredHeadPose()
        {
            var stock = new Mesh { bindposes = new[] { Matrix4x4.identity, Matrix4x4.identity } };
            Assert.Same(stock.bindposes, CallPrivate<Matrix4x4[]>("GetBindposes", stock));

            // A mesh with one pose is not used: 18 poses come back, all identity except index 1.
            var poses = CallPrivate<Matrix4x4[]>("GetBindposes", new Mesh { bindposes = new[] { Matrix4x4.identity } });
            Assert.Equal(18, poses.Length);
            Assert.NotEqual(Matrix4x4.identity, poses[1]);
            Assert.All(poses.Where((_, i) => i != 1), p => Assert.Equal(Matrix4x4.identity, p));
        }

        [Fact]
        public void UnknownKindIsWarnedAboutAndAddedNowhere()
        {
            Host.WakeSkinManager();
            var cape = (new CosmeticData { name = "cape", kind = "cape" }, new Mesh());
            // Removed in finally, so later wakes and the counts in other tests never meet it.
            Cosmetics.Loaded.Add(cape);
            try
            {
                Assert.Contains("Unknown cosmetic kind 'cape' for cape", Host.WakeSkinManager());
                Assert.DoesNotContain(Lists.SelectMany(l => l), e => e.Mesh == cape.Item2);
            }
            finally { Cosmetics.Loaded.Remove(cape); }
        }
    }
}
