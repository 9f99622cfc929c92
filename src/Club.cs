/*
 * Club component that maps a shot distance to precalculated launch values. Each getter divides the
 * distance by kCurveFactor, evaluates an AnimationCurve from PrecalculatedCurve and multiplies the
 * result back. Side-spin lookups first turn the absolute horizontal spin into an index in the
 * interpolated ratio table of the lazily built static ClubRefValues. That index then picks a speed
 * curve, or an angle from the table chosen by club id. ClubRefValues expands each seven-entry
 * constant table into 31 evenly spaced entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Club : MonoBehaviour
{	
	public enum ClubTypes
	{
		Wood = 0,
		Iron = 1,
		Wedge = 2,
		Putter = 3
	}

	public enum ClubIds
	{
		Driver = 0,
		Wood3 = 1,
		Wood5 = 2,
		Iron3 = 3,
		Iron4 = 4,
		Iron5 = 5,
		Iron6 = 6,
		Iron7 = 7,
		Iron8 = 8,
		Iron9 = 9,
		PW = 10,
		SW = 11,
		Putter = 12
	}

	/// <summary>
	/// Data container for curves to be generated as string by dump out calculation
	/// </summary>
	[Serializable]
	public class CurveData
	{
		public AnimationCurve Curve						= new AnimationCurve();
		
		[HideInInspector]
		public List<float> Keys 						= new List<float>();
		
		[HideInInspector]
		public List<float> Values						= new List<float>();
		
		/// <summary>
		/// Empties only the Keys and Values lists; the Curve itself is kept.
		/// </summary>
		public void ClearIntermediateData()
		{
			Keys.Clear();
			Values.Clear();
		}
	}
	
	[Serializable]
	public class DistanceCurveData
	{
		/// <summary>
		/// One speed curve keyed by height for a given shot Distance; GetNoSpinSpeedByHeight uses
		/// the entry whose Distance is nearest the shot.
		/// </summary>
		public float 									Distance;
		public float									Speed;
		public CurveData								DistanceCurve 	= new CurveData();
	}
	
	[Serializable]
	public class Coefficient
	{
		// No spin
		public CurveData								NoSpinSpeed;
		public CurveData								NoSpinApexHeight;
		public CurveData								NoSpinAirTime;
		
		/// <summary>
		/// Entries are expected to be sorted by Distance, because the nearest-entry search looks
		/// for a sign change between neighbours.
		/// </summary>
		public List<DistanceCurveData>					NoSpinSpeedVsHeight;
		
		// Back spin
		public CurveData								BackSpinSpeed;
		public CurveData								BackSpinAngularSpeed;
		
		// Top spin
		public CurveData								TopSpinSpeed;
		public CurveData								TopSpinAngularSpeed;

		// Side spin
		public List<CurveData>							SideSpinSpeed;
		public List<CurveData>							SideSpinAngularSpeed;
	}
	
	public const float									kMinSideSpinDistance	= 30f;						// In meters
	/// <summary>
	/// For example, distance 250 is evaluated at curve time 2.5, and a curve value of 0.6 is
	/// returned as 60.
	/// </summary>
	public const float									kCurveFactor			= 100f;						// To divide total distance into smaller level for convenient calculation

	private static ClubRefValues						_refValues				= null;

	/// <summary>
	/// Seven breakpoints. ClubRefValues expands this table and each angle table below to 31 values,
	/// so all of them must keep the same length to stay aligned by index.
	/// </summary>
	public static readonly float[]						kSideSpinRatio			= new float[] {0.01f, 0.05f, 0.1f, 0.2f, 0.4f, 0.7f, 1.0f};
    public static readonly float[]						kSideSpinAngleWood		= new float[] {1.0f, 4f, 8f, 10f, 15f, 23f, 30f};
    public static readonly float[]						kSideSpinAngleIronA		= new float[] {1.0f, 3.5f, 7f, 9f, 14f, 21f, 28f};
    public static readonly float[]						kSideSpinAngleIronB		= new float[] {1.0f, 3.0f, 6f, 8f, 13f, 19f, 26f};
    public static readonly float[]						kSideSpinAngleIronC		= new float[] {1.0f, 2.5f, 5f, 7f, 11f, 18f, 24f};
    public static readonly float[]						kSideSpinAngleWedge		= new float[] {1.0f, 2.0f, 4f, 5f, 7f, 10f, 13f};
	
	public ClubTypes									ClubType;
	public ClubIds										ClubId;
	public string										ClubImage;
	public float										LoftAngle;
	public float										HeadMass;
	public float										Length					= 45.0f;
	public float										SpinRatio				= 1f;						// Spin = (BALL SPIN)/(CLUB SPIN)
	public float										SideSpinRatio			= 1f;						// Sidespin = (BALL SPIN)/(CLUB SPIN)
	public float										SnapControlRatio		= 1f;						// Snap Control = (BALL SPIN)/(CLUB SPIN)
	public float										PuttCurveLength			= 10f;						// putt curve start from this length
	public Coefficient									PrecalculatedCurve		= new Coefficient();
	
	public string 										ClubName { get; private set; }
	
	/// <summary>
	/// Built and interpolated on first access, then shared by every Club instance.
	/// </summary>
	public static ClubRefValues							RefValues
	{
		get
		{
			if (_refValues == null)
			{
				_refValues = new ClubRefValues();
				_refValues.GenerateAll();
			}
			
			return _refValues;
		}
	}
	
	private void Awake()
	{
		// For example, ClubId Iron7 gives the key id_common_iron7.
		var textProperty = "id_common_" + this.ClubId.ToString().ToLower();
		this.ClubName = Localization.instance.Get(textProperty);
	}
	
#region Speed
	
	public float GetNoSpinSpeed(float distance)
	{
		return PrecalculatedCurve.NoSpinSpeed.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}

	/// <summary>
	/// Finds the NoSpinSpeedVsHeight entry nearest the distance and reads its curve at the given
	/// height. Falls back to GetNoSpinSpeed when no pair of entries brackets the distance, when the
	/// chosen curve is empty, or when the height lies outside its key range.
	/// </summary>
	public float GetNoSpinSpeedByHeight(float distance, float height)
	{
		int index = -1;
		// Entry 0 is read directly, so the list must be non-empty.
		float prevDistance = this.PrecalculatedCurve.NoSpinSpeedVsHeight[0].Distance;
		
		for (int i = 1; i < this.PrecalculatedCurve.NoSpinSpeedVsHeight.Count; ++i)
		{
			float currentDistance = this.PrecalculatedCurve.NoSpinSpeedVsHeight[i].Distance;

			var preStep = prevDistance - distance;
			var currentStep = currentDistance - distance;

			// A sign change means the distance lies between the two entries, and the closer one
			// wins, with ties going to the earlier. With entries 100 and 150 and distance 130, the
			// steps are -30 and 20, so index i (150) is chosen. Mathf.Sign(0) is 1, so an entry
			// exactly equal to the distance counts as lying above it.
			if (Mathf.Sign(preStep) != Mathf.Sign(currentStep))
			{
				index = Mathf.Abs(preStep) <= Mathf.Abs(currentStep) ? i - 1 : i;
				break;
			}
			
			prevDistance = currentDistance;
		}
		
		bool isIndexValid = true;

		// A distance outside the span of the entries never causes a sign change, so index stays
		// -1.
		if (index < 0)
		{
			isIndexValid = false;
		}
		else
		{
			var curve = this.PrecalculatedCurve.NoSpinSpeedVsHeight[index].DistanceCurve.Curve;
			// The height is compared after scaling the key times by kCurveFactor: keys at 0.1 to
			// 0.4 accept heights 10 to 40.
			if (curve == null || curve.length == 0)
			{
				isIndexValid = false;
			}
			else if (curve[0].time * kCurveFactor > height ||
				curve[curve.length - 1].time * kCurveFactor < height)
			{
				isIndexValid = false;
			}
		}

		if (isIndexValid)
		{
			return this.PrecalculatedCurve.NoSpinSpeedVsHeight[index].DistanceCurve.Curve.Evaluate(height/kCurveFactor) * kCurveFactor;
		}
				
		return GetNoSpinSpeed(distance);
	}
	
#endregion
	
#region Apex Height

	public float GetNoSpinApexHeight(float distance)
	{
		return PrecalculatedCurve.NoSpinApexHeight.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
#endregion
	
#region Air Time

	public float GetNoSpinAirTime(float distance)
	{
		return PrecalculatedCurve.NoSpinAirTime.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
#endregion
	
#region Back Spin
	
	public float GetBackSpinSpeed(float distance)
	{
		return PrecalculatedCurve.BackSpinSpeed.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
	public float GetBackSpinAngular(float distance)
	{
		return PrecalculatedCurve.BackSpinAngularSpeed.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}

#endregion
	
#region Top Spin
	
	public float GetTopSpinSpeed(float distance)
	{
		return PrecalculatedCurve.TopSpinSpeed.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
	public float GetTopSpinAngular(float distance)
	{
		return PrecalculatedCurve.TopSpinAngularSpeed.Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}	
	
#endregion
	
#region Side Spin
	
	public float GetSideSpinSpeed(float spinX, float distance)
	{
		// Returns 0 when no side-spin curves are configured, and GetSideSpinAngular does the same.
		if (PrecalculatedCurve.SideSpinSpeed == null || PrecalculatedCurve.SideSpinSpeed.Count == 0)
			return 0f;
				
		int index = GetSideSpinIndex(spinX);
		
		// exceed the limit and hence use the first curve instead
		if (index >= PrecalculatedCurve.SideSpinSpeed.Count)
		{
			index = 0;
		}
		
		return PrecalculatedCurve.SideSpinSpeed[index].Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
	public float GetSideSpinAngular(float spinX, float distance)
	{
		if (PrecalculatedCurve.SideSpinAngularSpeed == null || PrecalculatedCurve.SideSpinAngularSpeed.Count == 0)
			return 0f;
				
		int index = GetSideSpinIndex(spinX);
		
		// exceed the limit and hence use the first curve instead
		if (index >= PrecalculatedCurve.SideSpinAngularSpeed.Count)
		{
			index = 0;
		}
		
		return PrecalculatedCurve.SideSpinAngularSpeed[index].Curve.Evaluate(distance/kCurveFactor) * kCurveFactor;
	}
	
	/// <summary>
	/// Uses the same index as the speed curves, so the angle, speed and angular values stay matched
	/// for a given spin.
	/// </summary>
	public float GetSideSpinAngle(float spinX)
	{
		int index = this.GetSideSpinIndex(spinX);
		
		return this.GetSideSpinAngle(index);
	}
	
	public float GetSideSpinAngle(int index)
	{
		// After generation, every angle table has the same length as the wood table, so this
		// single bounds check covers all of them.
		if (index >= RefValues.SideSpinAngleWood.Length)
			index = 0;
		
	    // Putter and any other unlisted id fall through to the wood table.
	    switch (ClubId)
	    {
	        case ClubIds.Driver:
	        case ClubIds.Wood3:
	        case ClubIds.Wood5:
	            return RefValues.SideSpinAngleWood[index];
	
	        case ClubIds.Iron3:
	        case ClubIds.Iron4:
	            return RefValues.SideSpinAngleIronA[index];
	
	        case ClubIds.Iron5:
	        case ClubIds.Iron6:
	        case ClubIds.Iron7:
	            return RefValues.SideSpinAngleIronB[index];
	
	        case ClubIds.Iron8:
	        case ClubIds.Iron9:
	            return RefValues.SideSpinAngleIronC[index];

	        case ClubIds.PW:
	        case ClubIds.SW:
	            return RefValues.SideSpinAngleWedge[index];
		}
		
		return RefValues.SideSpinAngleWood[index];		
	}
	
	/// <summary>
	/// Returns the first index whose ratio is at least the absolute spin. The expanded ratios start
	/// 0.01, 0.018, 0.026, 0.034, so a spin of 0.03 gives index 3. A spin above the last ratio
	/// (1.0) returns 0, the same slot as a near-zero spin.
	/// </summary>
	public int GetSideSpinIndex(float spinX)
	{
		float spin = Mathf.Abs(spinX);

		for (int i = 0; i < RefValues.SideSpinRatio.Length; i++)
		{
			if (spin <= RefValues.SideSpinRatio[i])
				return i;
		}
		
		return 0;
	}
	
#endregion
	
#region Class ClubRefValues
	
	/// <summary>
	/// Holds interpolated copies of the constant tables; GenerateAll must run before any array is
	/// read, and the RefValues getter ensures this.
	/// </summary>
	public class ClubRefValues
	{
		/// <summary>
		/// Automatically generate this number of numerical value between 2 of user input values using interpolation
		/// </summary>
		public const int						kGeneratedCount			= 5;

		public float[]							SideSpinRatio;
		public float[]							SideSpinAngleWood;
		public float[]							SideSpinAngleIronA;
		public float[]							SideSpinAngleIronB;
		public float[]							SideSpinAngleIronC;
		public float[]							SideSpinAngleWedge;

		public void GenerateAll()
		{
			GenerateIntermediateValues(kSideSpinRatio, ref SideSpinRatio);
			GenerateIntermediateValues(kSideSpinAngleWood, ref SideSpinAngleWood);	
			GenerateIntermediateValues(kSideSpinAngleIronA, ref SideSpinAngleIronA);
			GenerateIntermediateValues(kSideSpinAngleIronB, ref SideSpinAngleIronB);
			GenerateIntermediateValues(kSideSpinAngleIronC, ref SideSpinAngleIronC);
			GenerateIntermediateValues(kSideSpinAngleWedge, ref SideSpinAngleWedge);
			
			Debug.Log("Generate all ref values...(count = " + SideSpinRatio.Length + ")");
		}
		
		/// <summary>
		/// Generates value of certain intermediate values between. 
		/// E.g.: 	source original = [A, B, C], 
		/// 		target generated = [A', B', C']
		/// 		where A' = [A0, A0+deta, A0+2*deta, A0+...] and so on
		/// 		kGeneratedCount = 5
		/// This is to make the modification easier by just declaring what are the expected angle at each stage while maintaining decent smoothness of value-in-between
		/// </summary>
		/// <param name="source">Source.</param>
		/// <param name="target">Target.</param>
		public void GenerateIntermediateValues(float[] source, ref float[] target)
		{
			// Seven source values give 5*6+1 = 31 targets, and target[5*(i-1)+j] steps from
			// source[i-1] toward source[i]. For wood, 1 to 4 gives 1, 1.6, 2.2, 2.8, 3.4 and then
			// 4 at the next segment.
			var count = kGeneratedCount * (source.Length - 1) + 1;
			target = new float[count];
			target[0] = source[0];
			for (int i = 1; i < source.Length; i++)
			{
				var delta = (source[i] - source[i - 1]) / kGeneratedCount;
				var subsource = source[i - 1];
				for (int j = 0; j < kGeneratedCount; j++)
				{
					target[j + (i - 1) * kGeneratedCount] = subsource + delta * j;
				}
			}
			
			// The inner loop stops one step before each next source value, so the last entry is
			// set here; a one-element source gives a one-entry target.
			target[count - 1] = source[source.Length - 1];
		}
		
	}

#endregion
}
