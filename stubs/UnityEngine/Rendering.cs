// Stand-in for the Unity engine (not Unity's code): the camera's projection and rays, and plain
// renderers, materials, meshes and textures that hold what the scripts set. Nothing is drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		bool projectionSet;
		Matrix4x4 projection;

		public static Camera main {
			get {
				foreach (GameObject go in Scene.objects.ToArray ()) {
					Camera c = go.Live ? go.GetComponent<Camera> () : null;
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float TanHalfFov { get { return (float)Math.Tan (0.5f * fieldOfView * Mathf.Deg2Rad); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Matrix4x4 projectionMatrix {
			get {
				if (projectionSet) return projection;
				Matrix4x4 m = new Matrix4x4 ();
				m [0, 0] = 1 / (TanHalfFov * Aspect);
				m [1, 1] = 1 / TanHalfFov;
				m [2, 2] = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				m [2, 3] = -2 * farClipPlane * nearClipPlane / (farClipPlane - nearClipPlane);
				m [3, 2] = -1;
				return m;
			}
			set {
				projection = value;
				projectionSet = true;
			}
		}

		/// <summary>The ray from the camera through a point of the screen, in pixels from the bottom
		/// left.</summary>
		public Ray ScreenPointToRay (Vector3 position) {
			float x = (2 * position.x / Screen.width - 1) * TanHalfFov * Aspect;
			float y = (2 * position.y / Screen.height - 1) * TanHalfFov;
			return new Ray (transform.position, transform.rotation * new Vector3 (x, y, 1));
		}
	}

	public class Material : Object
	{
		public Color color;

		/// <summary>A plain material of one colour, as the host makes them.</summary>
		public Material (string name, Color color) {
			this.name = name;
			this.color = color;
		}

		public Material (Material source) : this (source.name, source.color) { }

		public void CopyPropertiesFromMaterial (Material source) { color = source.color; }

		public void Lerp (Material start, Material end, float t) { color = Color.Lerp (start.color, end.color, t); }
	}

	public class Renderer : Component
	{
		[SerializeField] bool enabledSelf = true;
		public Material[] materials = new Material[0];
		public Transform probeAnchor;

		public bool enabled {
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		Vector2[] uvs = new Vector2[0];

		public Vector2[] uv {
			get { return (Vector2[])uvs.Clone (); }
			set { uvs = (Vector2[])value.Clone (); }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh instance;

		/// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
		public Mesh mesh {
			get {
				if (instance == null) {
					instance = new Mesh ();
					if (sharedMesh != null) instance.uv = sharedMesh.uv;
				}
				return instance;
			}
		}
	}

	public class Texture2D : Object
	{
		Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>y counts up from the bottom row.</summary>
		public Color GetPixel (int x, int y) { return pixels [y * width + x]; }
		public void SetPixel (int x, int y, Color color) { pixels [y * width + x] = color; }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }

		/// <summary>Drawn only in the editor's scene view, which the host has not got.</summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Drawn only in the editor's scene view, which the host has not got.</summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawLine (Vector3 from, Vector3 to) { }
	}
}
