/*
 * Enums with explicit values for banner sizes, 1 to 5 in hex, and in-app resolutions, 0 to 3.
 */
using UnityEngine;


public enum GADBannerSize {
	BANNER = 0x0001,
	SMART_BANNER = 0x0002,
	FULL_BANNER = 0x0003,
	LEADERBOARD = 0x0004,
	MEDIUM_RECTANGLE = 0x0005
}

public enum GADInAppResolution {
	RESOLUTION_SUCCESS = 0,
	RESOLUTION_FAILURE = 1,
	RESOLUTION_INVALID_PRODUCT = 2,
	RESOLUTION_CANCELLED = 3
}
