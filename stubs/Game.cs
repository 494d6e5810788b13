using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// Stand-in for the game's own classes, in the global namespace as the plug-in names them. Plain:
// the game's Awake and preview work is not rebuilt. NoInlining keeps the patched methods
// reachable by Harmony from any caller.
public class OutfitMeshInfo
{
    public Mesh Mesh;

    // The game's meaning of the flag is not rebuilt.
    public OutfitMeshInfo(Mesh mesh, bool flag) => Mesh = mesh;
}

public class SkinManager : MonoBehaviour
{
    public static List<OutfitMeshInfo> _allHats = new(), _allAccessories = new(), _allOutfits = new();
    public static bool[] SeenHats, SeenOutfits, SeenAccesories;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() { }
}

public class LocalSkin : MonoBehaviour
{
    public static LocalSkin _instance;
    public SkinnedMeshRenderer _hatRenderer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EnablePreview() { }
}
