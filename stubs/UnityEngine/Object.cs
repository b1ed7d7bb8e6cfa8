// Stand-in for the Unity engine (not Unity's code): objects, components and their messages, with
// Unity's rules for null, Instantiate, Awake, Start, Destroy and SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		/// <summary>A destroyed object equals null and tests false, as in Unity.</summary>
		public static bool operator == (Object a, Object b) {
			if (IsNull (a) || IsNull (b)) return IsNull (a) && IsNull (b);
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull (o); }
		/// <summary>
		/// Equals here compares references only, so a destroyed object does not Equals null, unlike
		/// Unity, whose Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals (object o) { return base.Equals (o); }
		public override int GetHashCode () { return base.GetHashCode (); }
		public override string ToString () { return name + " (" + GetType ().Name + ")"; }

		public static Object Instantiate (Object original) { return Scene.Clone (original); }
		public static T Instantiate<T> (T original) where T : Object { return (T)Scene.Clone (original); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy (Object obj) { Scene.Destroy (obj, 0); }
		public static void Destroy (Object obj, float seconds) { Scene.Destroy (obj, seconds); }

		/// <summary>The host runs one scene a run, so no scene load ever takes an object away.</summary>
		public static void DontDestroyOnLoad (Object target) { }
	}

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool activeSelf_ = true;
		/// <summary>Made by the host as a prefab: it and its children never run themselves.</summary>
		internal bool asset;

		public int layer;
		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			components.Add (transform);
			Scene.objects.Add (this);
		}

		internal bool activeInHierarchy {
			get { return activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool Live { get { return !destroyed && activeInHierarchy && !transform.root.gameObject.asset; } }

		/// <summary>Awake runs on the components that become active in the hierarchy.</summary>
		public void SetActive (bool value) {
			activeSelf_ = value;
			if (value) Scene.AwakeHierarchy (this);
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (r.m_Type0) == null) AddComponent (r.m_Type0);
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			if (Live) Scene.Awake (c);
			return c;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent (typeof (T)); }

		public Component GetComponent (Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType (c)) return c;
			return null;
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			// A missing receiver is only logged as a plain message here, where Unity logs it as an
			// error.
			if (!Scene.Send (this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage (string methodName, SendMessageOptions options) {
			bool received = false;
			foreach (Transform t in Scene.Hierarchy (transform))
				received |= Scene.Send (t.gameObject, methodName, null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log ("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject CreatePrimitive (PrimitiveType type) {
			GameObject go = new GameObject (type.ToString ());
			go.AddComponent<MeshFilter> ();
			go.AddComponent<MeshRenderer> ();
			// Every primitive gets a BoxCollider in this stub, unlike Unity, which gives only the
			// cube a BoxCollider and the other shapes a sphere, capsule or mesh collider.
			go.AddComponent<BoxCollider> ();
			return go;
		}

		public static GameObject Find (string name) {
			foreach (GameObject go in Scene.objects)
				if (go.Live && go.name == name) return go;
			return null;
		}
	}

	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject {
			get { return owner; }
			internal set { owner = value; }
		}
		public Transform transform { get { return owner.transform; } }
		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T> () where T : Component { return owner.GetComponent<T> (); }
		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }
		public void BroadcastMessage (string methodName, SendMessageOptions options) { owner.BroadcastMessage (methodName, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledSelf = true;

		public bool enabled {
			get { return enabledSelf; }
			// Changing enabled only stores the flag in this stub, unlike Unity, which also sends
			// OnEnable or OnDisable.
			set { enabledSelf = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs to its first yield now, then on in each frame after Update.</summary>
		public void StartCoroutine (IEnumerator routine) { Scene.StartCoroutine (this, routine); }
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent (Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute (float min, float max) { this.min = min; this.max = max; }
	}
}
