// Stand-in for the Unity engine (not Unity's code): plain rigid bodies integrated each fixed step,
// a spring joint that holds its settings, and rays against box colliders.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		static readonly Vector3 gravity = new Vector3 (0, -9.81f, 0);
		const float maxAngularVelocity = 7;

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		Vector3 force, torque;

		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation {
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public void AddForce (Vector3 f) { force += f; }
		public void AddTorque (Vector3 t) { torque += t; }

		/// <summary>A unit mass and inertia, moved by the forces of this step.</summary>
		internal void Step (float dt) {
			if (!isKinematic) {
				velocity += ((useGravity ? gravity : Vector3.zero) + force) * dt;
				angularVelocity += torque * dt;
				if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
				position += velocity * dt;
				rotation = Quaternion.AngleAxis (angularVelocity.magnitude * dt / Mathf.Deg2Rad, angularVelocity) * rotation;
			}
			force = torque = Vector3.zero;
		}
	}

	[RequireComponent (typeof (Rigidbody))]
	public class SpringJoint : Component
	{
		public Vector3 anchor;
		public Rigidbody connectedBody;
		public bool enableCollision;
		public float spring, damper, breakForce = float.PositiveInfinity;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool enabledSelf = true;

		public bool enabled {
			get { return enabledSelf; }
			set { enabledSelf = value; }
		}

		public abstract bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The nearest crossing of the ray into the box, in the box's own frame.</summary>
		public override bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit ();
			Vector3 o = transform.InverseTransformPoint (ray.origin);
			Vector3 d = transform.InverseTransformPoint (ray.origin + ray.direction) - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float ci = i == 0 ? center.x : i == 1 ? center.y : center.z;
				float hi = 0.5f * (i == 0 ? size.x : i == 1 ? size.y : size.z);
				if (Math.Abs (di) < 1e-9f) {
					if (oi < ci - hi || oi > ci + hi) return false;
					continue;
				}
				float t1 = (ci - hi - oi) / di, t2 = (ci + hi - oi) / di;
				near = Math.Max (near, Math.Min (t1, t2));
				far = Math.Min (far, Math.Max (t1, t2));
			}
			if (near > far || far < 0) return false;
			// t is measured along the ray's unit direction in the world, since d maps it there.
			float t = Math.Max (near, 0);
			hitInfo.point = ray.origin + ray.direction * t;
			return t <= maxDistance;
		}
	}
}
