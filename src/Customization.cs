/*
 * Holds a golfer's look as profile data: the chosen gender, a preset and a current part set for
 * each gender, a list of customize items and a count of items bought. The constructor sets Male
 * and calls InitInventory, which fills both presets from GetDefaultParts. GetGolferParts returns
 * the current set for the stored Gender. OnSave stamps LastSaveTime before the base save runs.
 */
using System;
using System.Collections.Generic;

public class Customization : BaseProfileData
{
	//--Public members
	public GolferParts MalePreset;
	public GolferParts FemalePreset;
	public GolferParts MaleParts;
	public GolferParts FemaleParts;
	public GolferGender Gender;

	public List<CustomizeItem> CustomizateItemsList = new List<CustomizeItem>();

	public int NumItemsBought = 0;

	/// <summary>
	/// A value of -1 marks an empty slot. The parameterless constructor leaves every slot empty,
	/// and IsValid is true only when all seven ids are set.
	/// </summary>
	[Serializable]
	public class GolferParts
	{
		public int HeadId;
		public int HatId;

		public int TopId;
		public int BottomId;
		public int GloveId;

		public int ShoeId;

		public int HairId;

		public GolferParts()
		{
			HeadId = -1;
			HatId = -1;

			TopId = -1;
			BottomId = -1;
			GloveId = -1;

			ShoeId = -1;
			HairId = -1;
		}

		public GolferParts(int headId, int hatId,
						   int topId, int bottomId, int gloveId,
						   int shoeId,
						   int hairId)
		{
			HeadId = headId;
			HatId = hatId;

			TopId = topId;
			BottomId = bottomId;
			GloveId = gloveId;

			ShoeId = shoeId;
			HairId = hairId;
		}

		public bool IsValid()
		{
			return  HeadId != -1 && HatId != -1 &&
					TopId != -1 && BottomId != -1 && GloveId != -1 &&
					ShoeId != -1 &&
					HairId != -1;
		}
	}

	//--Public functions

	#region Init/Destroy
	public Customization()
	{
		Gender = GolferGender.Male;
		InitInventory();
	}
	#endregion

	#region SetGender
	public void SetGender(bool isMale)
	{
		if (isMale)
		{
			Gender = GolferGender.Male;
		}
		else
		{
			Gender = GolferGender.Female;
		}
	}
	#endregion

	#region Increment NumItemsBought
	public void IncrementNumItemsBought()
	{
		++NumItemsBought;
	}
	#endregion

	#region Init Inventory
	public void InitInventory()
	{
		MalePreset = GetDefaultParts(GolferGender.Male);
		// GolferParts is a class, so MaleParts and MalePreset point to the same object; changing a
		// field through one shows through the other until one of them is reassigned.
		MaleParts = MalePreset;

		FemalePreset = GetDefaultParts(GolferGender.Female);
		// FemaleParts and FemalePreset share one object in the same way.
		FemaleParts = FemalePreset;
	}
	#endregion

	public GolferParts GetDefaultParts(GolferGender golferGender)
	{
		if (golferGender == GolferGender.Male)
		{
			// Each call returns a new object, so separate calls never share a part set.
			return new GolferParts(300, 218, 506, 1, 100, 402, 2);
		}

		return new GolferParts(1300, 1216, 1506, 1004, 1103, 1402, 2);
	}

	public GolferParts GetGolferParts()
	{
		// Any Gender other than Male selects FemaleParts.
		return Gender == GolferGender.Male ? MaleParts : FemaleParts;
	}

	public override void OnSave()
	{
		// The time is set first so that it is already in place when the base save logic runs.
		LastSaveTime = DateTime.Now;
		base.OnSave();
	}
}
