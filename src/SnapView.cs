using UnityEngine;

public class SnapView : MonoBehaviour {

	public GUISkin guiskin;
	public Texture textureWhiteBack;
	public Texture textureLogo;
	public Texture texturePause;

	/// <summary>
	/// While set, JoystickCircle resets the joystick and ignores all input.
	/// </summary>
	public static bool isSnapView = false;
	 // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
