/*
 * Loads the customization item catalogue from a downloaded BundleDefinition, copying the ItemInfo
 * of each bundled UnityCustomizeItemConfig into Items. A counter of copied items is reset on load
 * and unload. IsLoaded reports true only when the base config is loaded and every item has been
 * copied.
 */
using UnityEngine;

public class CustomizeDictonnaryConfig : DownloadableConfig<CustomizeDictonnaryConfig, BundleDefinition>
{
	public ItemInfo[] Items;

	private int _numOfItemsLoaded = 0;

	protected class ItemInfoCustomData
	{
		public string ItemName;
		public int ItemIndex;
		public bool UpdateIfAvailable;

		public ItemInfoCustomData(string itemName, int itemIndex, bool updateIfAvailable)
		{
			this.ItemName = itemName;
			this.ItemIndex = itemIndex;
			this.UpdateIfAvailable = updateIfAvailable;
		}
	}

	public override void LoadConfig()
	{
		_numOfItemsLoaded = 0;
		base.LoadConfig();
	}

	public override void UnloadConfig()
	{
		_numOfItemsLoaded = 0;
		base.UnloadConfig();
	}

	/// <summary>
	/// Every object in the bundle is cast to UnityCustomizeItemConfig; an object of any other type
	/// throws here.
	/// </summary>
	protected override void OnLoadConfigSucceeded(BundleInfo bundleInfo, object customData)
	{
		base.OnLoadConfigSucceeded(bundleInfo, customData);

		BundleDefinition bundleAsset = (BundleDefinition)bundleInfo.Asset;
		Items = new ItemInfo[bundleAsset.Objects.Length];

		for (int i = 0; i < bundleAsset.Objects.Length; ++i)
		{
			UnityCustomizeItemConfig object3D = (UnityCustomizeItemConfig)bundleAsset.Objects[i];
			Items[i] = object3D.Item;
			_numOfItemsLoaded++;
		}
	}

	/// <summary>
	/// An empty bundle gives 0 &gt;= 0, so it counts as loaded once the base config is loaded.
	/// </summary>
	public override bool IsLoaded()
	{
		bool isLoaded = false;

		if (Items != null)
		{
			isLoaded = (_numOfItemsLoaded >= Items.Length);
		}

		return base.IsLoaded() && isLoaded;
	}
}
