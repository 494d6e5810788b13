/*
 * BepInEx entry point: Awake publishes the plugin logger through Log, then applies every Harmony
 * patch in the assembly under Guid.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace MoreCosmetics
{
    [BepInPlugin(Guid, "More Cosmetics", "0.2.0")]
    public class Plugin : BaseUnityPlugin
    {
        public const string Guid = "ralderel.morecosmetics";
        internal static ManualLogSource Log;

        void Awake()
        {
            Log = Logger;
            new Harmony(Guid).PatchAll();
            Log.LogInfo("More Cosmetics loaded");
        }
    }
}
