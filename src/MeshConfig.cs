/*
 * Looks up golfer mesh names in a downloaded mesh bank organized as gender, then mesh type, then
 * specific variants. Each lookup narrows the bank to one gender, then to one mesh type, and
 * returns the FullMeshName of the first variant that matches the requested body or head type. A
 * missing bank or no match gives an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshConfig : DownloadableConfig<MeshConfig, UnityMeshConfig>
{
    public List<MeshInfo> MeshBank
    {
        get { return _config != null ? _config.MeshBank : null; }
    }
}

public static class MeshConfigExtension
{
	/// <summary>
	/// Searches MeshType.Body variants and compares only the top body type.
	/// </summary>
	public static string GetMeshNameByBodyType(this MeshConfig meshConfig, GolferGender gender, TopBodyType topBodyType, BottomBodyType bottomBodyType)
	{
		if (meshConfig.MeshBank != null)
		{
			List<MeshTypeInfo> meshTypeInfoList = GetMeshTypeInfoListForGender(gender, meshConfig.MeshBank);
			List<SpecificMeshInfo> specificMeshInfoList = GetSpecificMeshInfoListForMeshType(MeshType.Body, meshTypeInfoList);

			foreach (SpecificMeshInfo specificMeshInfo in specificMeshInfoList)
			{
				if (specificMeshInfo.TopType == topBodyType)
				{
					return specificMeshInfo.FullMeshName;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The caller chooses the mesh type; only the bottom body type is compared.
	/// </summary>
	public static string GetMeshNameByBottomBodyType(this MeshConfig meshConfig, GolferGender gender, MeshType meshType, BottomBodyType bottomBodyType)
	{
		if (meshConfig.MeshBank != null)
		{
			List<MeshTypeInfo> meshTypeInfoList = GetMeshTypeInfoListForGender(gender, meshConfig.MeshBank);
			List<SpecificMeshInfo> specificMeshInfoList = GetSpecificMeshInfoListForMeshType(meshType, meshTypeInfoList);

			foreach (SpecificMeshInfo specificMeshInfo in specificMeshInfoList)
			{
				if (specificMeshInfo.BottomType == bottomBodyType)
				{
					return specificMeshInfo.FullMeshName;
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// The caller chooses the mesh type; only the head type is compared.
	/// </summary>
	public static string GetMeshNameByHeadType(this MeshConfig meshConfig, GolferGender gender, MeshType meshType, HeadType headType)
	{
		if (meshConfig.MeshBank != null)
		{
			List<MeshTypeInfo> meshTypeInfoList = GetMeshTypeInfoListForGender(gender, meshConfig.MeshBank);
			List<SpecificMeshInfo> specificMeshInfoList = GetSpecificMeshInfoListForMeshType(meshType, meshTypeInfoList);

			foreach (SpecificMeshInfo specificMeshInfo in specificMeshInfoList)
			{
				if (specificMeshInfo.HeadType == headType)
				{
					return specificMeshInfo.FullMeshName;
				}
			}
		}
		return string.Empty;
	}


	/// <summary>
	/// The loop does not stop at a match, so the last entry for the gender wins. The result is the
	/// bank's own list; an empty list is returned when no gender matches.
	/// </summary>
	public static List<MeshTypeInfo> GetMeshTypeInfoListForGender(GolferGender gender, List<MeshInfo> MeshBank)
	{
		List<MeshTypeInfo> meshTypeInfoList = new List<MeshTypeInfo>();

		foreach (MeshInfo meshInfoForGender in MeshBank)
		{
			if (meshInfoForGender.Gender == gender)
			{
				meshTypeInfoList = meshInfoForGender.MeshTypeInfoList;
			}
		}

		return meshTypeInfoList;
	}

	/// <summary>
	/// As with gender, the last matching mesh type wins, and an empty list means no match.
	/// </summary>
	public static List<SpecificMeshInfo> GetSpecificMeshInfoListForMeshType(MeshType meshType, List<MeshTypeInfo> meshTypeInfoList)
	{
		List<SpecificMeshInfo> specificMeshInfoList = new List<SpecificMeshInfo>();

		foreach (MeshTypeInfo meshTypeInfo in meshTypeInfoList)
		{
			if (meshTypeInfo.MeshType == meshType)
			{
				specificMeshInfoList = meshTypeInfo.SpecificMeshInfoList;
			}
		}

		return specificMeshInfoList;
	}
}
