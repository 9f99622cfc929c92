/*
 * A component whose inspector fields describe bundle tags. GetTags flattens locale codes, device
 * generations, "WxH" resolutions and free-form tags, in that order and without duplicates, then
 * appends the configured retina tag when Retina is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleTags : MonoBehaviour
{
	[System.Serializable]
	public class Resolution
	{
		public int Width;
		public int Height;
	}

	public enum iDeviceGeneration
	{
		Unknown,
		iPhone,	// 1st generation
		iPhone3G,	// 2nd generation
		iPhone3GS,	// 3rd generation
		iPodTouch1Gen,	// 1st generation
		iPodTouch2Gen,	// 2nd generation
		iPodTouch3Gen,	// 3rd generation
		iPad1Gen,
		iPhone4,
		iPodTouch4Gen,	// 4th generation
		iPad2Gen,
		iPhone4S,
		iPad3Gen,
		iPhone5,
		iPodTouch5Gen,
		iPadMini1Gen,
		iPad4Gen,
		/// <summary>
		/// These three have fixed values, independent of the sequential values above.
		/// </summary>
		iPhoneUnknown = 10001,
		iPadUnknown = 10002,
		iPodTouchUnknown = 10003,
	}


	public bool Retina;
	public Locales.Code[] Localizations;
	public iDeviceGeneration[] iDeviceGenerations;
	public Resolution[] Resolutions;
	public string[] Tags;
	public string[] Dependencies;

	public static char kResolutionDelimiter = 'x';

	public List<string> GetTags()
	{
		List<string> result = new List<string>();
		if (Localizations != null)
		{
			foreach (Locales.Code code in Localizations)
			{
				string locale = code.ToString();
				if (!result.Contains(locale))
				{
					result.Add(locale);
				}
			}
		}
		if (iDeviceGenerations != null)
		{
			foreach (iDeviceGeneration iDeviceGeneration in iDeviceGenerations)
			{
				// Enum names become tag strings, so renaming a member changes the tags it
				// produces.
				string iDeviceGenerationString = iDeviceGeneration.ToString();
				if (!result.Contains(iDeviceGenerationString))
				{
					result.Add(iDeviceGenerationString);
				}
			}
		}
		if (Resolutions != null)
		{
			foreach (Resolution resolution in Resolutions)
			{
				// For example, Width 1024 and Height 768 give "1024x768".
				string resolutionString = resolution.Width.ToString() + kResolutionDelimiter + resolution.Height.ToString();
				if (!result.Contains(resolutionString))
				{
					result.Add(resolutionString);
				}
			}
		}
		if (Tags != null)
		{
			foreach (string tag in Tags)
			{
				if (!result.Contains(tag))
				{
					result.Add(tag);
				}
			}
		}
		if (Retina)
		{
			// The retina tag is added without the duplicate check used above.
			result.Add(BundleConfig.Instance.RetinaTag);
		}
		return result;
	}
}
