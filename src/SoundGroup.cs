using UnityEngine;

// Used as a collection. Not to Contain Code.

[System.Serializable]
public class SoundGroup
{
	public string Name = string.Empty;
	public GameObject Prefab;
	/// <summary>
	/// Editor offers bundle choices from the initial sound bundle folder.
	/// </summary>
	[AudioPrefabBundleNameString(new string[] { "_Bundles/Initial/Sound" })]
	public string BundleName;
}
