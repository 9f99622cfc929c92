/*
 * Serializable in-app purchase pack definitions, each with the currency, power-ups, menu placement
 * and discount variants it grants. A pack and each of its discounts resolve their store id the
 * same way: a non-empty GooglePlayOverrideId replaces the base id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PackData
{
    [Serializable]
    public class PowerUpDetail
    {
        public PowerUpType Type;
        public int Quantity;
    }

    [Serializable]
    public class DiscountDetail
    {
        public string _id;
        public string GooglePlayOverrideId;
        public int DiscountRate;
        public int BonusSoftCurrency;
        public bool Active;
        /// <summary>
        /// Example: _id "pack_small" with override "pack_small_gp" returns "pack_small_gp". An
        /// empty or null override returns _id.
        /// </summary>
        public string Id
        {
            get
            {
                string id = _id;
                if (!string.IsNullOrEmpty(GooglePlayOverrideId))
                {
                    id = GooglePlayOverrideId;
                }
                return id;
            }
        }
    }

    /// <summary>
    /// Private but serialized, so it is set in the asset and read through Id.
    /// </summary>
    [SerializeField]
    private string _id;
    public string GooglePlayOverrideId;
    public int MenuRowIndex;
    public int MenuColumnIndex;
    public string Description;
    public string ExtraInfo;
    public int SoftCurrencyToGive;
    public List<PowerUpDetail> PowerUpsToGive;
    public bool IsUseInMenu;
    public bool IsUseInSwrve;
    public PurchaseProductType Type;
    public string IconSpriteName;
    public List<DiscountDetail> DiscountItems;
    public bool IsConsumable;

    /// <summary>
    /// Same rule as DiscountDetail.Id: a non-empty override wins.
    /// </summary>
    public string Id
    {
        get
        {
            string id = _id;
            if (!string.IsNullOrEmpty(GooglePlayOverrideId))
            {
                id = GooglePlayOverrideId;
            }
            return id;
        }
    }
}

public class IAPData : ScriptableObject
{
    public List<PackData> IAPDataList;
}
