/*
 * After SkinManager.Awake, loads the cosmetics using the first usable hat mesh as bind-pose
 * template, appends each to the hat, accessory or outfit list by kind, and grows the seen-flag
 * arrays to the new list lengths.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;

// Appends the loaded cosmetics to the SkinManager lists after SkinManager.Awake.
namespace MoreCosmetics
{
    [HarmonyPatch(typeof(SkinManager), nameof(SkinManager.Awake))]
    internal static class RegisterPatch
    {
        static void Postfix()
        {
            // Unity's bool conversion skips null or destroyed meshes; with none, template is null
            // and the fallback poses are used.
            var template = SkinManager._allHats.Select(h => h?.Mesh).FirstOrDefault(m => m);
            Cosmetics.LoadAll(template);

            foreach (var (data, mesh) in Cosmetics.Loaded)
            {
                var list = data.kind switch
                {
                    "hat" => SkinManager._allHats,
                    "accessory" => SkinManager._allAccessories,
                    "outfit" => SkinManager._allOutfits,
                    _ => null
                };
                if (list == null) { Plugin.Log.LogWarning($"Unknown cosmetic kind '{data.kind}' for {data.name}"); continue; }
                // Reference comparison works because Loaded keeps the same meshes, so a second
                // Awake adds nothing twice.
                if (list.Any(i => i?.Mesh == mesh)) continue;   // already added

                list.Add(new OutfitMeshInfo(mesh, true));
                Plugin.Log.LogInfo($"Added {data.kind} '{data.displayName}' at index {list.Count - 1}");
            }

            // Grow the seen flags to the final counts.
            SkinManager.SeenHats = Grow(SkinManager.SeenHats, SkinManager._allHats.Count);
            SkinManager.SeenOutfits = Grow(SkinManager.SeenOutfits, SkinManager._allOutfits.Count);
            SkinManager.SeenAccesories = Grow(SkinManager.SeenAccesories, SkinManager._allAccessories.Count);
        }

        /// <summary>
        /// Null gives a new all-false array; a short one is enlarged keeping its flags, e.g. length
        /// 10 to 13 adds three false entries; a long one is returned as is.
        /// </summary>
        static bool[] Grow(bool[] a, int size)
        {
            if (a == null) return new bool[size];
            if (a.Length < size) System.Array.Resize(ref a, size);
            return a;
        }
    }
}
