using System.Linq;
using MoreCosmetics;
using UnityEngine;

// The host's part, in the stand-in engine: the game's stock hat, the mod loader adding the
// plug-in, two SkinManager wakes (as a scene reload does) and the first hat preview. What the
// run prints is the plug-in's own log.
var stockHat = new Mesh { name = "StockHat", bindposes = Enumerable.Repeat(Matrix4x4.identity, 18).ToArray() };
SkinManager._allHats.Add(new OutfitMeshInfo(stockHat, true));

new GameObject().AddComponent<Plugin>();
new GameObject().AddComponent<SkinManager>();
new GameObject().AddComponent<SkinManager>();

LocalSkin._instance = new GameObject().AddComponent<LocalSkin>();
LocalSkin._instance._hatRenderer = new SkinnedMeshRenderer
{
    bones = new[] { new Transform { name = "Hips" }, new Transform { name = "Head" } }
};
LocalSkin._instance.EnablePreview();
