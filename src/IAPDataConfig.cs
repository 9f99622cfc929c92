/*
 * Wraps the downloaded IAPData and answers lookups by product id. Each lookup scans IAPDataList in
 * order and returns the first match. The discount helpers keep a per-pack DiscountItems list whose
 * first Active entry is the pack's current discount. All list-scanning members need the config
 * loaded, because IAPDataList is null before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPDataConfig : DownloadableConfig<IAPDataConfig, IAPData>
{
	#region Data
	public List<PackData> IAPDataList {
		get {
			return _config ? _config.IAPDataList : null;
		}
	}
	#endregion
	
	#region Interface
	public bool IsVipItem(string productId) {
		// The match is a case-insensitive substring test, so "Pack_VIP_1" counts as a VIP item. A
		// null productId throws.
		return productId.ToLower().Contains("_vip");
	}
	public PackData GetVipItem() {
		for ( int list = 0; list < IAPDataList.Count; list++) {
			if (IsVipItem(IAPDataList[list].Id)) {
				return IAPDataList[list];
			}
		}
		return null;
	}

	public PackData GetItem(string productId) {
		for ( int list = 0; list < IAPDataList.Count; list++) {
			if (IAPDataList[list].Id == productId) {
				return IAPDataList[list];
			}
		}
		return null;
	}

	public PurchaseProductType GetProductType(string productId) {
		for ( int list = 0; list < IAPDataList.Count; list++) {
			if (IAPDataList[list].Id == productId) {
				return IAPDataList[list].Type;
			}
		}
		return PurchaseProductType.None;
	}

	public PackData.DiscountDetail GetDiscountDetail(string productId) {
		// The lookup goes through the ConfigPattern singleton instance rather than this object. An
		// unknown product gives null.
		PackData item = ConfigPattern<IAPDataConfig, IAPData>.Instance.GetItem(productId);
		return item != null ? ConfigPattern<IAPDataConfig, IAPData>.Instance.GetDiscountDetail(item) : null;
	}

	public PackData.DiscountDetail GetDiscountDetail(PackData item) {
		if( item == null ) {
			return null;
		}
		if( item.DiscountItems != null ) {
			for( int i=0; i<item.DiscountItems.Count; i++ ) {
				// Entry order matters, because an earlier active entry hides any later active
				// ones.
				if( item.DiscountItems[i].Active ) {
					return item.DiscountItems[i];
				}
			}
		}
		return null;
	}

	public void AddDiscountItem(PackData item, PackData.DiscountDetail discountDetail) {
		if( item == null || discountDetail == null ) {
			return;
		}
		if( item.DiscountItems == null ) {
			// The list is created on first use, so packs that arrive without discounts can still
			// receive one.
			item.DiscountItems = new List<PackData.DiscountDetail>();
		}
		item.DiscountItems.Add(discountDetail);
	}
	public void ResetDiscountItems(PackData item) {
		if( item == null ) {
			return;
		}
		if( item.DiscountItems != null ) {
			// Clearing keeps the list object, so later adds reuse it.
			item.DiscountItems.Clear();
		}
	}

	public void ResetAllDiscountItems() {
		for( int i=0; i<IAPDataList.Count; i++ ) {
			ResetDiscountItems(IAPDataList[i]);
		}
	}
	
	#endregion
}
