/*
 * Reads every embedded resource whose name starts with "Cosmetics." as JSON into CosmeticData,
 * builds a skinned Mesh from it, and keeps the pairs in Loaded sorted by order. LoadAll must run
 * before Loaded is read. It picks one bind-pose array, from the template mesh or a fixed fallback,
 * and every mesh built in that call shares it. A resource that fails to parse or build is logged
 * and skipped.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Turns the embedded JSON resources into meshes for the SkinManager entries.
namespace MoreCosmetics
{
    /// <summary>
    /// JsonUtility only fills public fields of a serializable class, so the field names must match
    /// the JSON keys.
    /// </summary>
    [System.Serializable]
    internal class CosmeticData
    {
        public string name;
        public string displayName;
        public string kind;
        public int order;
        /// <summary>
        /// Flat arrays: positions and normals hold three floats per vertex, uv0 and uv3 two, slot
        /// one.
        /// </summary>
        public float[] positions, normals, uv0, slot, uv3;
        /// <summary>
        /// bones, like weights, holds two entries per vertex when present.
        /// </summary>
        public int[] triangles, bones;
        public float[] weights;
    }

    internal static class Cosmetics
    {
        /// <summary>
        /// Filled once by LoadAll and read by RegisterPatch; each mesh keeps its source data for
        /// kind and name.
        /// </summary>
        public static readonly List<(CosmeticData data, Mesh mesh)> Loaded = new();

        internal const int HeadBone = 1;

        public static void LoadAll(Mesh template)
        {
            // Once anything has loaded, repeat calls reuse the same Mesh objects, which lets
            // RegisterPatch detect entries it already added.
            if (Loaded.Count > 0) return;
            var bindposes = GetBindposes(template);
            var asm = typeof(Cosmetics).Assembly;

            foreach (var res in asm.GetManifestResourceNames().Where(r => r.StartsWith("Cosmetics.")))
                try
                {
                    // A missing stream makes the StreamReader constructor throw, which the catch
                    // logs like any parse failure.
                    using var s = new StreamReader(asm.GetManifestResourceStream(res));
                    var data = JsonUtility.FromJson<CosmeticData>(s.ReadToEnd());
                    Loaded.Add((data, Build(data, bindposes)));
                }
                catch (System.Exception e) { Plugin.Log.LogError($"Couldn't load {res}: {e}"); }

            // List.Sort is unstable, so cosmetics with equal order may not keep resource order.
            Loaded.Sort((a, b) => a.data.order.CompareTo(b.data.order));
        }

        // Hats share the bind poses of a stock one when they can be read.
        static Matrix4x4[] GetBindposes(Mesh template)
        {
            try
            {
                // A null or destroyed template converts to false in Unity, giving null poses and
                // the fallback.
                var poses = template ? template.bindposes : null;
                // The template must have a pose at index HeadBone.
                if (poses != null && poses.Length > HeadBone)
                {
                    Plugin.Log.LogInfo($"Using bind poses from '{template.name}'");
                    return poses;
                }
            }
            catch (System.Exception e) { Plugin.Log.LogWarning($"Couldn't read bind poses from '{template?.name}': {e.Message}"); }

            var pose = new Matrix4x4(
                new Vector4(1, 0, 0, 0),
                new Vector4(0, 0, 1, 0),
                new Vector4(0, -1, 0, 0),
                new Vector4(0, 0, 1.09f, 1));
            // Every bone except HeadBone gets identity; HeadBone gets the inverse of the fixed
            // pose.
            var bindposes = Enumerable.Repeat(Matrix4x4.identity, 18).ToArray();
            bindposes[HeadBone] = pose.inverse;
            Plugin.Log.LogInfo("Using measured head bind pose");
            return bindposes;
        }

        static Mesh Build(CosmeticData d, Matrix4x4[] bindposes)
        {
            // For example, 12 floats give 4 vertices; a trailing remainder is ignored. Missing
            // arrays throw here or in the loop and are caught by LoadAll.
            int n = d.positions.Length / 3;
            var v = new Vector3[n];
            var nr = new Vector3[n];
            var uv0 = new Vector2[n];
            var uv1 = new Vector2[n];
            var uv2 = new Vector2[n];
            var uv3 = new Vector2[n];
            var col = new Color[n];
            var bw = new BoneWeight[n];

            // Bone data is used only if both arrays hold exactly two entries per vertex; otherwise
            // each vertex is bound fully to HeadBone.
            bool weighted = d.bones != null && d.bones.Length == 2 * n
                         && d.weights != null && d.weights.Length == 2 * n;

            for (int i = 0; i < n; i++)
            {
                // mirror X
                v[i] = new Vector3(-d.positions[3 * i], d.positions[3 * i + 1], d.positions[3 * i + 2]);
                nr[i] = new Vector3(-d.normals[3 * i], d.normals[3 * i + 1], d.normals[3 * i + 2]);
                uv0[i] = new Vector2(d.uv0[2 * i], d.uv0[2 * i + 1]);
                uv1[i] = new Vector2(0.01f, 0.01f);
                // The per-vertex slot value goes into the x of the third UV channel.
                uv2[i] = new Vector2(d.slot[i], 0f);
                uv3[i] = new Vector2(d.uv3[2 * i], d.uv3[2 * i + 1]);
                col[i] = Color.white;
                bw[i] = weighted
                    ? new BoneWeight { boneIndex0 = d.bones[2 * i], weight0 = d.weights[2 * i],
                                       boneIndex1 = d.bones[2 * i + 1], weight1 = d.weights[2 * i + 1] }
                    : new BoneWeight { boneIndex0 = HeadBone, weight0 = 1f };
            }

            // winding flipped in lockstep with the X mirror
            var tris = new int[d.triangles.Length];
            // Swapping the last two indices turns a triangle (0,1,2) into (0,2,1).
            for (int i = 0; i < tris.Length; i += 3)
            {
                tris[i] = d.triangles[i];
                tris[i + 1] = d.triangles[i + 2];
                tris[i + 2] = d.triangles[i + 1];
            }

            var mesh = new Mesh { name = "MoreCosmetics_" + d.name };
            // Must precede assigning triangles, since 16-bit indices can't address vertices beyond
            // 65535.
            if (n > 65000) mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
            mesh.vertices = v;
            mesh.normals = nr;
            mesh.SetUVs(0, uv0);
            mesh.SetUVs(1, uv1);
            mesh.SetUVs(2, uv2);
            mesh.SetUVs(3, uv3);
            mesh.colors = col;
            mesh.triangles = tris;
            mesh.boneWeights = bw;
            // Shared array from GetBindposes; its length must cover every bone index used in the
            // weights.
            mesh.bindposes = bindposes;
            mesh.RecalculateBounds();
            // Runs after normals and uv0 are set, since tangents are derived from them.
            mesh.RecalculateTangents();
            Plugin.Log.LogInfo($"Built {d.kind} '{d.displayName}' ({tris.Length / 3} triangles)");
            return mesh;
        }
    }
}
