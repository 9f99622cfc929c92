/// <summary>
/// Holo Google play const.
/// used to pass values from/to Java plugin.
/// </summary>
public enum GPCollectionType{
	GLOBAL = 0,
	FRIENDS = 1
};

/// <summary>
/// Values run opposite to the listed order: TODAY is 0 and ALL_TIME is 2.
/// </summary>
public enum GPBoardTimeSpan{
	ALL_TIME=2,
	WEEK=1, 
	TODAY=0
};
public enum GPAchievementState{
	STATE_UNLOCKED=0,
	STATE_REVEALED=1,
	STATE_HIDDEN=2
};
public enum GPAchievementType{
	TYPE_STANDARD=0,
	TYPE_INCREMENTAL=1
};
/// <summary>
/// Implicit values run from 0 for STATE_UNCONFIGURED to 3 for STATE_CONNECTED.
/// </summary>
public enum GPConnectionState{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
};

/// <summary>
/// Starts at 1, so 0 is no request type.
/// </summary>
public enum GPGameRequestType{
	TYPE_GIFT=1,
	TYPE_WISH=2
};
public enum GPLogLevel{
	VERBOSE=0,
	INFO=1,
	WARNING=2,
	ERROR=3
};
