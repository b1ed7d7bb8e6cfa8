// Stand-in for the Unity engine (not Unity's code): the transform hierarchy, with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world pose, as Unity does.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position, s = LossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null) value.children.Add (this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.LossyScale;
				localScale = new Vector3 (Divide (s.x, ps.x), Divide (s.y, ps.y), Divide (s.z, ps.z));
				if (value != null && gameObject.activeInHierarchy) Scene.AwakeHierarchy (gameObject);
			}
		}

		static float Divide (float a, float b) { return b == 0 ? a : a / b; }

		/// <summary>
		/// Unity exposes this as the public lossyScale property. Here it is private, and its only
		/// users are the parent setter and its own recursion.
		/// </summary>
		Vector3 LossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.LossyScale, localScale); }
		}

		/// <summary>
		/// Unity makes root public. This stub keeps it internal, so test code outside the engine
		/// assembly cannot read it.
		/// </summary>
		internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public int childCount { get { return children.Count; } }

		public IEnumerator GetEnumerator () { return new List<Transform> (children).GetEnumerator (); }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 TransformPoint (Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale (localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint (p);
		}

		public Vector3 InverseTransformPoint (Vector3 point) {
			if (parentTransform != null) point = parentTransform.InverseTransformPoint (point);
			Vector3 p = Quaternion.Inverse (localRotation) * (point - localPosition);
			return new Vector3 (Divide (p.x, localScale.x), Divide (p.y, localScale.y), Divide (p.z, localScale.z));
		}

		public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

		/// <summary>Turns by Euler angles about the transform's own axes.</summary>
		public void Rotate (float xAngle, float yAngle, float zAngle) {
			localRotation = localRotation * Quaternion.Euler (xAngle, yAngle, zAngle);
		}
	}
}
