/*
 * Holds the single active camera controller and calls it from LateUpdate, after other objects have
 * moved, so the camera sees their final positions for the frame. Pointer input is forwarded to the
 * same controller, and both calls do nothing until SetController has run. Two static helpers build
 * off-center perspective projections for shifting a camera's vanishing point.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	private CameraController controller;
	
	public void SetController(CameraController Controller)
	{
		controller = Controller;
	}

	void LateUpdate()
	{
		if (controller != null)
			controller.Control(this.gameObject);
	}
	
	public void MovePointer(Vector3 change)
	{
		if (controller != null)
			controller.MovePointer(change);
	}
	
	
		// Function copied from the Unity script library. Script obtained to correctly
		//	 handle vanishing points for VR effects from the unofficial wiki.
	public static void SetVanishingPoint(Camera cam, Vector2 perspectiveOffset)
	{
		// m00 and m11 equal 2n/width and 2n/height, so width and height of the near plane are
		// recovered from them.
		Matrix4x4 m = cam.projectionMatrix;
		float w = 2.0f*cam.nearClipPlane / m.m00;
		float h = 2.0f*cam.nearClipPlane / m.m11;
		// An offset of 1 shifts the frustum by half its width or height.
		Vector2 off = new Vector2( 0.5f*perspectiveOffset.x*w, 0.5f*perspectiveOffset.y*h );
		float l = -w/2 - off.x;
        float r = l + w;
        float b = -h/2 - off.y;
        float t = b + h;
       
        Matrix4x4 mat = Matrix4x4.TRS(Vector3.zero, Quaternion.LookRotation(new Vector3(off.x,off.y,cam.nearClipPlane)), Vector3.one);
		cam.projectionMatrix = PerspectiveOffCenter( l, r, b, t, cam.nearClipPlane, cam.farClipPlane ) * mat;
	}

	// Function copied from the Unity library
	public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far)
	{
		// Standard OpenGL-style frustum matrix; right must differ from left, top from bottom and
		// far from near, or these divisions are by zero.
		float x = 2.0F * near / (right - left);
		float y = 2.0F * near / (top - bottom);
		float a = (right + left) / (right - left);
		float b = (top + bottom) / (top - bottom);
		float c = -(far + near) / (far - near);
		float d = -(2.0F * far * near) / (far - near);
		float e = -1.0F;
		Matrix4x4 m = new Matrix4x4();
		m[0, 0] = x;
		m[0, 1] = 0f;
		m[0, 2] = a;
		m[0, 3] = 0f;
		m[1, 0] = 0f;
		m[1, 1] = y;
		m[1, 2] = b;
		m[1, 3] = 0f;
		m[2, 0] = 0f;
		m[2, 1] = 0f;
		m[2, 2] = c;
		m[2, 3] = d;
		m[3, 0] = 0f;
		m[3, 1] = 0f;
		m[3, 2] = e;
		m[3, 3] = 0f;
		return m;
	}
}
