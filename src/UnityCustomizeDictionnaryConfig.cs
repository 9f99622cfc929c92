/*
 * ScriptableObject holding customization item names, with two asset folder paths given to its
 * AssetString attribute.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityCustomizeDictionnaryConfig : ScriptableObject
{
	[AssetString("_Data/Customization", "_Bundles/Customization")]
	public List<string> ItemsName = new List<string>();
}
