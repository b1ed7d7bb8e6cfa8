/*
 * Drives an orbiting camera that follows a target object at a zoomable distance. Start registers
 * it with the main camera's CameraManager, and pointer input arrives through MovePointer, which
 * turns the heading and sets a target zoom distance. Each frame Control eases the camera's center,
 * distance and rotation toward those targets using unscaled time. A temporary distance and
 * rotation offset, captured from the camera's starting pose, is eased away by a coroutine so the
 * camera glides from where it was into orbit.
 */
using UnityEngine;
using System.Collections;

public class ArcadeCamera : CameraController
{
	private float targetCameraDistance;
	
	private float cameraDistance;

	private Quaternion heading = Quaternion.identity;
	
	public float TrackingSpeed = 0.1f;
	public float MouseSensitivity = 5.0f;
	public float MouseRebound = 0.05f;
	public float UpBias = 5;
	public float MinimumCameraDistance = 4;
	public float MaximumCameraDistance = 12;
	public float ZoomSensitivity = 5;
	public float ZoomRebound = 0.1f;
	
	public GameObject CameraCenter;
	private Vector3 centerPosition;
	
	public GameObject StationaryTarget;
	
	public float OffsetSeconds = 1;
	
	void Start()
	{
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		
		Camera.main.GetComponent<CameraManager>().SetController(this);
		
		// Heading points from the camera toward the center, so the orbit starts on the camera's
		// current side.
		heading = Quaternion.LookRotation(CameraCenter.transform.position - Camera.main.transform.position);
		centerPosition = CameraCenter.transform.position;
		
		// Start midway between the limits, e.g. 4 and 12 give 8.
		cameraDistance = (MinimumCameraDistance + MaximumCameraDistance) / 2;
		targetCameraDistance = cameraDistance;
		
		// The offsets make the first frame reproduce the camera's existing pose exactly; they must
		// be set before ChangeOffset, which reads them as its starting values.
		offsetDistance = Vector3.Distance(Camera.main.transform.position, centerPosition) - cameraDistance;
		offsetRotation = Quaternion.Inverse(heading) * Camera.main.transform.rotation;
		
		ChangeOffset(0, Quaternion.identity);
	}
	
	public override void MovePointer(Vector3 change)
	{
		// The pointer delta is turned into a rotation axis in screen space and then into world
		// space, so dragging turns the view the way the pointer moves.
		Vector3 a = Camera.main.transform.rotation *
						new Vector3(-change.y, change.x, 0);
		Quaternion q = Quaternion.AngleAxis(a.magnitude * MouseSensitivity, a);

		heading = q * heading;
		// change.z zooms: with sensitivity 5, a change.z of 0.2 pulls the target 1 unit closer,
		// clamped to the limits.
		targetCameraDistance = Mathf.Clamp(
						targetCameraDistance - ZoomSensitivity * change.z,
						MinimumCameraDistance, MaximumCameraDistance);
	}
	
	public override void Control(GameObject camera)
	{
		centerPosition = Vector3.Lerp(centerPosition, CameraCenter.transform.position,
			Time.unscaledDeltaTime * TrackingSpeed);
		
		RectifyUpVector(UpBias);
		
		cameraDistance = Mathf.Lerp(cameraDistance, targetCameraDistance, ZoomRebound * Time.unscaledDeltaTime);
		
		// The offset is stripped off, the bare heading is slerped toward the target heading, and
		// the offset is put back, so the offset affects only where the camera looks.
		camera.transform.rotation = Quaternion.Slerp(
						camera.transform.rotation * Quaternion.Inverse(offsetRotation),
						heading, MouseRebound * Time.unscaledDeltaTime) * offsetRotation;
		
		// The camera sits behind the center along the un-offset heading, at the eased distance
		// plus the offset distance.
		camera.transform.position = centerPosition + camera.transform.rotation
			* Quaternion.Inverse(offsetRotation) * ((cameraDistance + offsetDistance) * Vector3.back);
	}
	
	private void RectifyUpVector(float Speed)
	{
		// The y component of the heading's right vector measures its roll; rolling against it each
		// frame levels the horizon gradually.
		Vector3 v = heading * Vector3.right;
		
		heading = heading * Quaternion.AngleAxis(
			-Speed * Time.unscaledDeltaTime * v.y, Vector3.forward);
	}
	
	private float offsetDistance;
	private Quaternion offsetRotation;
	private float initialOffsetDistance;
	private Quaternion initialOffsetRotation;
	
	public void ChangeOffset(float offsetDistance, Quaternion offsetRotation)
	{
		initialOffsetDistance = this.offsetDistance;
		initialOffsetRotation = this.offsetRotation;
		StartCoroutine(RemoveOffset(offsetDistance, offsetRotation));
	}
	
	private IEnumerator RemoveOffset(float offsetDistance, Quaternion offsetRotation)
	{
		// Starting at one frame's delta means the first step already moves; if OffsetSeconds is
		// zero or less, the loop is skipped and the final values are set at once.
		float elapsedSeconds = Time.unscaledDeltaTime;
		while (elapsedSeconds < OffsetSeconds)
		{
			float s = ManagedTransition.SmoothEnds(elapsedSeconds / OffsetSeconds);
			this.offsetRotation = Quaternion.Slerp(initialOffsetRotation, offsetRotation, s);
			this.offsetDistance = Mathf.Lerp(initialOffsetDistance, offsetDistance, s);
			
			yield return true;
			elapsedSeconds += Time.unscaledDeltaTime;
		}
		
		this.offsetRotation = offsetRotation;
		this.offsetDistance = offsetDistance;
	}
}
