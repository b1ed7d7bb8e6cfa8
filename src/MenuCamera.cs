using UnityEngine;
using System.Collections;

/// <summary>
/// Looks at CameraCenter from an offset, and eases to a new offset when asked.
/// </summary>
public class MenuCamera : CameraController {
	public GameObject CameraCenter;
	public Vector3 Offset = new Vector3 (0, 0, -10);

	void Start () {
		Camera.main.GetComponent<CameraManager> ().SetController (this);
	}

	/// <summary>
	/// Eases from where the camera stands now to the new offset.
	/// </summary>
	public void ChangeOffset (Vector3 offset, float seconds) {
		StartCoroutine (changeOffset (Camera.main.transform.position - CameraCenter.transform.position, offset, seconds));
	}

	IEnumerator changeOffset (Vector3 start, Vector3 end, float seconds) {
		for (float elapsedSeconds = 0; elapsedSeconds < seconds; elapsedSeconds += Time.unscaledDeltaTime) {
			Offset = Vector3.Lerp (start, end, ManagedTransition.SmoothEnds (elapsedSeconds / seconds));
			yield return true;
		}
		Offset = end;
	}

	public override void Control (GameObject camera) {
		camera.transform.position = CameraCenter.transform.position + Offset;
		camera.transform.rotation = Quaternion.LookRotation (-Offset);
	}
}
