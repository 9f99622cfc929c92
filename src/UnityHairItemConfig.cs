/*
 * Serializable hair options, each with an id, a common texture name and a colour, gathered in a
 * ScriptableObject list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HairItemInfo 
{
	public int Id;
	[TextureString("Resources/Customization/Asset/Common/Textures", "_Bundles/Customization/Asset/Common/Textures")]
	public string TextureName = string.Empty;
	public Color HairColor;
}

public class UnityHairItemConfig : ScriptableObject
{
	public List<HairItemInfo> HairItemList = new List<HairItemInfo>();
}
