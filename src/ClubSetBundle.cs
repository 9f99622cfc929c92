/*
 * Describes one purchasable club set: its type, image, name, prices, stat ratios and a "new" date
 * window. Awake turns the two date strings into DateTime values that the read-only properties
 * return.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ClubSetBundle : MonoBehaviour
{
    public const float kMaximumRange = 0.5f;

    public Club.ClubTypes ClubSetType;
    public Texture ClubSetImage;
    public string ClubSetName;

    public  int   PriceCash;
    public int PriceGB;
    public string NewStartDate;
    public string NewEndDate;
    public bool Discount;
    public float LengthRatio = 1.0f;
    public float AccuracyRatio = 1.0f;
    public float SpinRatio = 1.0f;
    public float BallGrowthTimeRatio = 1.0f;


    private DateTime _newStartDate;
    private DateTime _newEndDate;

    public DateTime NewDateStart
    {
        get { return _newStartDate; }
    }

    public DateTime NewDateEnd
    {
        get { return _newEndDate; }
    }
    
    public void Awake()
    {
        // Both strings must match yyyy/MM/dd exactly. ParseExact throws on null or mismatched
        // text, and InvariantCulture keeps the parse the same under every device locale.
        _newStartDate = DateTime.ParseExact(NewStartDate, "yyyy/MM/dd", CultureInfo.InvariantCulture);
        _newEndDate = DateTime.ParseExact(NewEndDate, "yyyy/MM/dd", CultureInfo.InvariantCulture);
    }
}
