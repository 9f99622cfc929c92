/*
 * Lists the achievement identifiers as an enum running from none at 0 to COUNT at 44. The trailing
 * comments record each member's integer value, so inserting a member mid-list shifts every later
 * value.
 */
using UnityEngine;

public enum AchievementIdentifier { 
	none, // 0
	FTUE, // 1
	Facebook, // 2
	GearUp, // 3
	ClubGearUp, // 4
	BallGearUp, // 5
	Drive10000, // 6
	Drive100000, // 7
	Drive804672, // 8
	Birdies1, // 9
	Birdies20, // 10
	Birdies50, // 11
	PowerUps1, // 12
	PowerUps25, // 13
	PowerUps100, // 14
	Star25, // 15
	Star100, // 16
	Star250, // 17
	Daily1, // 18
	Daily7, // 19
	Daily30, // 20
	ChipIn5, // 21
	ChipIn20, // 22
	ChipIn50, // 23
	HoleInOne, // 24
	Albatros1, // 25
	Eagles1, // 26
	Eagles10, // 27
	Eagles30, // 28
	ReachCourse2, // 29
	ReachCourse3, // 30
	ReachCourse4, // 31
	ReachCourse5, // 32
	ReachCourse6, // 33
	PlayRanked1, // 34
	PlayRanked20, // 35
	PlayRanked100, // 36
	PlayFriendly1, // 37
	WinFriendly5, // 38
	WinFriendly25, // 39
	ReachRank5, // 40
	ReachRank20, // 41
	/// <summary>
	/// ReachCourse7 and ReachCourse8 come after ReachRank20, so the course milestones are not one
	/// contiguous value range.
	/// </summary>
	ReachCourse7, // 42
	ReachCourse8, // 43
	COUNT // 44
}
