using UnityEngine;

/// <summary>
/// What CameraManager drives: the pointer's motion comes in, and each frame it places the camera.
/// </summary>
public abstract class CameraController : MonoBehaviour {
	public virtual void MovePointer (Vector3 change) {
	}

	public abstract void Control (GameObject camera);
}
