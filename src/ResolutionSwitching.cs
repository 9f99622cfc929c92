using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to switch between HD and SD versions of referenced atlases
/// 
/// NOTE: There is a flaw in this approach because all the atlas will switch to HD or SD state. Sadly this is a limitation of our game engine, 
/// where if an UIAtlas replecement is set in all UISprites referencing it will be changed as well.
/// 
/// Make sure you use unique atlas references, in a way that can be used to switch atlases of one type (HD/SD) at a time
/// </summary>
public class ResolutionSwitching : MonoBehaviour
{
    /// <summary>
    /// All the Atlases that can be switched
    /// </summary>
    [SerializeField] private List<UIAtlas> _referenceAtlases = new List<UIAtlas>();

    private void Awake()
    {
        // Runs in Awake so atlases switch before any sprite draws with the reference atlas.
        bool isHDDevice = DeviceInfo.IsHD();
        DoSwitching(isHDDevice);
    }
    
    private void DoSwitching(bool useHDAtlas)
    {
        foreach (UIAtlas atlas in _referenceAtlases)
        {
            if (atlas != null)
            {
                string originalName = atlas.name;
                // Atlas names must hold "_REF"; a missing HD or SD asset leaves a null
                // replacement.
                string newName = originalName.Replace("_REF", useHDAtlas ? "_HD" : "_SD");
                atlas.replacement = Resources.Load("GUI/Atlas/" + newName, typeof(UIAtlas)) as UIAtlas;
            }
        }

        // Destroy all unused sources so the manager can reload them.
        Resources.UnloadUnusedAssets();
    }
}
