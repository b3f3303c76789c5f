using UnityEngine;

/// <summary>
/// Sits on the camera pivot. JoystickCircle resets the pivot through it on a double tap.
/// </summary>
public class CameraRelativeControlExt : MonoBehaviour {
	public void ResetCamera(Vector3 pivotRot) {
		transform.rotation = Quaternion.Euler(pivotRot.x, pivotRot.y, pivotRot.z);
	}
}
