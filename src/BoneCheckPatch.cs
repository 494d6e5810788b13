using HarmonyLib;
using UnityEngine;

// Runs once on the first local preview: logs whether the shared hat renderer's bone 1 is
// really the head, so a wrong assumption shows up in the log instead of just floating hats.
namespace MoreCosmetics
{
    [HarmonyPatch(typeof(LocalSkin), nameof(LocalSkin.EnablePreview))]
    internal static class BoneCheckPatch
    {
        static bool _checked;

        static void Postfix()
        {
            var skin = LocalSkin._instance;
            // Checks only once per session, and waits until a preview has a hat renderer so an
            // early call doesn't use up the check.
            if (_checked || skin == null || skin._hatRenderer == null) return;
            _checked = true;

            var bones = skin._hatRenderer.bones;
            // An absent array entry or destroyed transform is reported as "missing".
            var name = bones.Length > Cosmetics.HeadBone && bones[Cosmetics.HeadBone]
                ? bones[Cosmetics.HeadBone].name : "missing";
            if (name == "Head")
                Plugin.Log.LogInfo("Hat renderer bone 1 is Head, as expected");
            else
                Plugin.Log.LogWarning($"Hat renderer bone 1 is '{name}', not Head - custom hats may sit in the wrong place");
        }
    }
}
