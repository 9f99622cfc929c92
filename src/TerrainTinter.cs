using System.Collections.Generic;
using UnityEngine;

//-------------------------------------------------------------------------------------
// Used on the terrain object, will take 'TintColor' value and change terrain colors.
//-------------------------------------------------------------------------------------
public class TerrainTinter : MonoBehaviour
{
    // this constant represent the name suffix that the material gets when instanced, so we prevent instance
    private const string MATERIAL_INSTANCE_SUFFIX = " (Instance)";

    //-------------------------------------------------------------------------------------
    [SerializeField] private LevelInfo.TimeOfDay _timeOfDay;
    /// <summary>
    /// Filled once in Start from every child MeshRenderer's shared materials, so tinting changes
    /// the material assets that other renderers share too.
    /// </summary>
    private Material[] _terrainMaterials;

    //-------------------------------------------------------------------------------------
    [SerializeField, ColorUsage(true, true)] private Color _levelTintTimeOfDay1 = Color.white;
    [SerializeField, ColorUsage(true, true)] private Color _levelTintTimeOfDay2 = Color.white;
    /// <summary>
    /// Matched against material.name by exact string; Start adds an " (Instance)" variant of each
    /// entry so instanced copies are skipped as well.
    /// </summary>
    [SerializeField, HelpBox("When adding a material to skip, don't forget to also include the mirrored material if required", HelpBoxMessageType.Info), Space] private List<string> _skipMaterials = new List<string>();

    //-------------------------------------------------------------------------------------
    // Calculate how many materials we have
    private int CalculateMaterialsCount(List<GameObject> listToCount)
    {
        // Must count exactly like PopulateTerrainMaterialsList, since the array is sized from this
        // result and then filled index by index.
        int count = 0;

        foreach (GameObject goTile in listToCount)
        {
            MeshRenderer mr = goTile.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                // A renderer with three material slots adds 3, and null slots are counted too.
                count += mr.sharedMaterials.Length;
            }
        }

        return count;
    }

    //-------------------------------------------------------------------------------------
    // Use this for initialization
    //-------------------------------------------------------------------------------------
    private void Start()
    {
        // prepare the list with all the terrain materials
        this.PopulateTerrainMaterialsList();

        // Retrieve the _timeOfDay
        _timeOfDay = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelTimeOfDay;

        // Instances will be created at runtime, Append suffix so it system will not handle them.
        for (int i = 0, count = this._skipMaterials.Count; i < count; ++i)
        {
            // The loop bound is read once, so only the original entries get the suffix; for
            // example ["Water"] becomes ["Water", "Water (Instance)"].
            this._skipMaterials.Add(this._skipMaterials[i] + MATERIAL_INSTANCE_SUFFIX);
        }

        // Set all the colors
        Color terrainTintColor = _timeOfDay == LevelInfo.TimeOfDay.Morning ? _levelTintTimeOfDay1 : _levelTintTimeOfDay2;
        // Any time of day other than Morning uses the second tint.
        this.SetMaterialColors(this._terrainMaterials, terrainTintColor);
    }

    //-------------------------------------------------------------------------------------
    // Fill the array with all the materials
    private void PopulateTerrainMaterialsList()
    {
        // The two boolean arguments are passed through as shown; CalculateMaterialsCount gets this
        // same list, so the counts agree.
        List<GameObject> children = Util.UGetChildren(this.gameObject, true, false);

        // With no renderers the array is empty and tinting does nothing.
        _terrainMaterials = new Material[this.CalculateMaterialsCount(children)];

        int materialIndex = 0;

        foreach (GameObject goTile in children)
        {
            MeshRenderer mr = goTile.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                for (int i = 0; i < mr.sharedMaterials.Length; ++i)
                {
                    this._terrainMaterials[materialIndex] = mr.sharedMaterials[i];

                    ++materialIndex;
                }
            }
        }
    }

    //-------------------------------------------------------------------------------------
    // Set the colors (actually - just set all colors with this name to the same color
    private void SetMaterialColors(Material[] materials, Color levelTint)
    {
        // change all the colors
        foreach (Material material in materials)
        {
            // Null material slots are skipped; comparison is by name, so materials that share a
            // name are treated alike.
            if (material != null && !this._skipMaterials.Contains(material.name))
            {
                // Materials whose shader has no "_Color" property are not affected by this call.
                material.SetColor("_Color", levelTint);
            }
        }
    }
}
