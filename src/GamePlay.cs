/*
 * Program-wide static settings: edition, platform variants, version string, and testing and
 * console flags.
 */
using UnityEngine;

public class GamePlay : MonoBehaviour {
	public static Version version = Version.free;

	public static AndroidVersion androidversion;
	public static OtherVersion otherversion;

	public static string versionNumber = "1.0.4";
	public static bool isTesting = false;
	public static bool isConsole = false;
}
