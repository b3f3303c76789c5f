/*
 * Declares enums listing version choices and named sounds.
 */
using UnityEngine;

public enum Version { demo, free, full }
public enum AndroidVersion { }
public enum OtherVersion { }
/// <summary>
/// Values follow declaration order from zero, so click is 0 and fail2 is 14.
/// </summary>
public enum Sound { click, bamboo, circle, reddragon, greendragon, whitedragon, badtile,
	endgame, character, wind, season, win1, win2, fail1, fail2 }
