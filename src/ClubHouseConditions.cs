using System;
using System.Collections.Generic;

/// <summary>
/// What unlocks a course in the club house. Conditions are read by position: [0] the course to
/// complete first, [1] the stars needed, [2] the membership fee.
/// </summary>
[Serializable]
public class ClubHouseConditions
{
	/// <summary>
	/// One unlock condition. Only the value its position is about is read.
	/// </summary>
	[Serializable]
	public class Condition
	{
		/// <summary> Localization id of the text shown for the condition; empty when there is none. </summary>
		public string Description;
		/// <summary> 1-based number of the course to complete; 0 when none. </summary>
		public int CourseIndexToComplete;
		/// <summary> Stars needed over the campaign; 0 when none. </summary>
		public int StarsNeeded;
		/// <summary> Soft currency paid to join the club house. </summary>
		public int MembershipFee;
	}

	/// <summary>
	/// The conditions, in the order above.
	/// </summary>
	public List<Condition> Conditions = new List<Condition>();
}
