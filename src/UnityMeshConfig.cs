/*
 * Serializable mesh bank organized in three levels: gender, then mesh type, then specific
 * variants. Each variant is tagged with top, bottom and head types. MeshConfigExtension walks
 * these levels to find a FullMeshName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MeshInfo
{
    public GolferGender Gender;
    public List<MeshTypeInfo> MeshTypeInfoList;
}

[Serializable]
public class MeshTypeInfo
{
    public MeshType MeshType;
    public List<SpecificMeshInfo> SpecificMeshInfoList;
}

[Serializable]
public class SpecificMeshInfo
{
    public TopBodyType TopType;
    public BottomBodyType BottomType;
    public HeadType HeadType;
    public bool IsBundle;
	
	/// <summary>
	/// The value MeshConfigExtension lookups return. It defaults to empty, which matches their
	/// result when nothing is found.
	/// </summary>
	[PrefabNameString("Resources/Customization/Asset/Male/Prefabs/Body",
		"Resources/Customization/Asset/Female/Prefabs/Body",
		"Resources/Customization/Asset/Male/Prefabs/Hat",
		"Resources/Customization/Asset/Female/Prefabs/Hat",
		"_Bundles/Customization/Asset/Male/Prefabs/Body",
		"_Bundles/Customization/Asset/Female/Prefabs/Body",
		"_Bundles/Customization/Asset/Male/Prefabs/Hat",
		"_Bundles/Customization/Asset/Female/Prefabs/Hat")]
	public string FullMeshName = string.Empty;
}


public class UnityMeshConfig : ScriptableObject
{
    public List<MeshInfo> MeshBank = new List<MeshInfo>();
}
