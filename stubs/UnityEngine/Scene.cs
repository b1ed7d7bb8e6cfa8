// Stand-in for the Unity engine (not Unity's code): the scene's objects and the frame loop that
// sends their messages, runs coroutines and physics, and destroys objects at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject> ();

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float resumeAt;
			public int frame;
		}
		static List<Routine> routines = new List<Routine> ();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>> ();
		static float fixedSeconds;
		static int frameCount;

		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();

		/// <summary>The method of that name on the type or a base of it, whatever its access.</summary>
		static MethodInfo Method (Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue (key, out found)) return found;
			for (Type t = type; found == null && t != typeof (MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length <= 1 && !m.IsGenericMethod) {
						found = m;
						break;
					}
			methods [key] = found;
			return found;
		}

		/// <summary>As in Unity, a script's exception is logged and the rest goes on.</summary>
		static void Invoke (MethodInfo m, object target, object[] args) {
			try {
				m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}

		static bool Call (MonoBehaviour b, string name) {
			MethodInfo m = Method (b.GetType (), name);
			if (m == null || m.GetParameters ().Length > 0) return false;
			Invoke (m, b, null);
			return true;
		}

		/// <summary>Calls the named method of each behaviour on the object, with the value, or with
		/// none where the method takes none.</summary>
		internal static bool Send (GameObject go, string name, object value) {
			bool received = false;
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				MethodInfo m = Method (b.GetType (), name);
				if (m == null) continue;
				ParameterInfo[] p = m.GetParameters ();
				if (p.Length == 0) Invoke (m, b, null);
				else if (value != null && p [0].ParameterType.IsInstanceOfType (value)) Invoke (m, b, new object[] { value });
				else continue;
				received = true;
			}
			return received;
		}

		internal static IEnumerable<Transform> Hierarchy (Transform t) {
			yield return t;
			foreach (Transform child in t.children.ToArray ())
				foreach (Transform d in Hierarchy (child)) yield return d;
		}

		internal static void Awake (Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call (b, "Awake");
		}

		internal static void AwakeHierarchy (GameObject go) {
			if (!go.Live) return;
			foreach (Component c in go.components.ToArray ())
				if (!c.destroyed) Awake (c);
			foreach (Transform child in go.transform.children.ToArray ())
				AwakeHierarchy (child.gameObject);
		}

		/// <summary>Clones the hierarchy, copies the public and serialized fields and points
		/// references inside the original at the clone; Awake follows if the clone is active.</summary>
		internal static Object Clone (Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = CloneTree (source, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields (pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			AwakeHierarchy (copy);
			return map [original];
		}

		static GameObject CloneTree (GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject (source.name);
			copy.layer = source.layer;
			copy.activeSelf_ = source.activeSelf_;
			map [source] = copy;
			map [source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance (c.GetType ());
				d.gameObject = copy;
				copy.components.Add (d);
				map [c] = d;
			}
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CloneTree (child.gameObject, map);
				childCopy.transform.parentTransform = copy.transform;
				copy.transform.children.Add (childCopy.transform);
			}
			return copy;
		}

		static void CopyFields (Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType (); t != typeof (Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof (SerializeField), false)) && Serialized (f.FieldType))
						f.SetValue (to, Remap (f.GetValue (from), map));
		}

		static bool Serialized (Type t) {
			if (t.IsArray) return Serialized (t.GetElementType ());
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof (List<>)) return Serialized (t.GetGenericArguments () [0]);
			return t.IsValueType || t == typeof (string) || typeof (Object).IsAssignableFrom (t);
		}

		static object Remap (object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (!ReferenceEquals (o, null)) {
				Object mapped;
				return map.TryGetValue (o, out mapped) ? mapped : o;
			}
			Array a = value as Array;
			if (a != null) {
				Array copy = Array.CreateInstance (a.GetType ().GetElementType (), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue (Remap (a.GetValue (i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null) {
				IList copy = (IList)Activator.CreateInstance (value.GetType ());
				foreach (object item in list) copy.Add (Remap (item, map));
				return copy;
			}
			return value;
		}

		internal static void Destroy (Object obj, float seconds) {
			if (obj) doomed.Add (new KeyValuePair<Object, float> (obj, Time.time + seconds));
		}

		static void DestroyNow (Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null) {
				foreach (Transform t in Hierarchy (go.transform)) {
					t.gameObject.destroyed = true;
					foreach (Component d in t.gameObject.components.ToArray ())
						if (!(d is Transform)) DestroyNow (d);
					t.destroyed = true;
					objects.Remove (t.gameObject);
				}
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove (go.transform);
			} else if (c is Transform) {
				DestroyNow (c.gameObject);
			} else if (c != null) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awoken) Call (b, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			} else {
				obj.destroyed = true;
			}
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Step (r)) routines.Add (r);
		}

		/// <summary>Runs the routine to its next yield; false once it has ended.</summary>
		static bool Step (Routine r) {
			if (!r.body.MoveNext ()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = wait == null ? float.NegativeInfinity : Time.time + wait.seconds;
			r.frame = frameCount;
			return true;
		}

		static List<MonoBehaviour> Behaviours () {
			List<MonoBehaviour> result = new List<MonoBehaviour> ();
			foreach (GameObject go in objects.ToArray ())
				if (go.Live)
					foreach (Component c in go.components)
						if (c is MonoBehaviour) result.Add ((MonoBehaviour)c);
			return result;
		}

		static bool Running (MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.Live; }

		static void RunStarts () {
			for (bool any = true; any;) {
				any = false;
				foreach (MonoBehaviour b in Behaviours ())
					if (!b.started && b.awoken && Running (b)) {
						b.started = any = true;
						Call (b, "Start");
					}
			}
		}

		static void Broadcast (string message) {
			foreach (MonoBehaviour b in Behaviours ())
				if (b.started && Running (b)) Call (b, message);
		}

		/// <summary>One frame of the given length, as the engine's player loop runs it.</summary>
		internal static void Frame (float seconds) {
			frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			RunStarts ();
			float frameDelta = Time.deltaTime;
			for (fixedSeconds += frameDelta; fixedSeconds >= Time.fixedDeltaTime; fixedSeconds -= Time.fixedDeltaTime) {
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast ("FixedUpdate");
				foreach (GameObject go in objects.ToArray ()) {
					Rigidbody body = go.Live ? go.GetComponent<Rigidbody> () : null;
					if (body != null) body.Step (Time.fixedDeltaTime);
				}
			}
			Time.deltaTime = frameDelta;
			RunStarts ();
			Broadcast ("Update");
			foreach (Routine r in routines.ToArray ()) {
				if (!r.owner || !r.owner.gameObject.Live) routines.Remove (r);
				else if (r.frame < frameCount && Time.time >= r.resumeAt && !Step (r)) routines.Remove (r);
			}
			Broadcast ("LateUpdate");
			foreach (GameObject go in objects.ToArray ()) {
				Renderer renderer = go.Live ? go.GetComponent<Renderer> () : null;
				if (renderer != null && renderer.enabled)
					foreach (Component c in go.components.ToArray ())
						if (c is MonoBehaviour && Running ((MonoBehaviour)c) && ((MonoBehaviour)c).started) Call ((MonoBehaviour)c, "OnWillRenderObject");
			}
			Input.EndFrame ();
			foreach (KeyValuePair<Object, float> d in doomed.ToArray ())
				if (d.Value <= Time.time) {
					doomed.Remove (d);
					DestroyNow (d.Key);
				}
		}

		internal static void Clear () {
			foreach (GameObject go in objects.ToArray ())
				if (!go.transform.root.gameObject.asset && go.transform.parentTransform == null) DestroyNow (go);
			routines.Clear ();
			doomed.Clear ();
			fixedSeconds = 0;
		}
	}

	/// <summary>
	/// What the host program calls: it makes prefabs, registers resources, sets the input and runs
	/// frames, as the editor and the player would.
	/// </summary>
	public static class Host
	{
		/// <summary>An object of the host's assets: it and what is put under it never run.</summary>
		public static GameObject Prefab (string name) {
			GameObject go = new GameObject (name);
			go.asset = true;
			return go;
		}

		public static void Register (string path, Object asset) { Resources.assets [path] = asset; }

		/// <summary>Runs one frame of the given length in seconds.</summary>
		public static void Frame (float seconds) { Scene.Frame (seconds); }

		/// <summary>Starts over as a new run: every scene object goes, time and input restart.</summary>
		public static void Reset () {
			Scene.Clear ();
			Time.time = 0;
			Time.timeScale = 1;
			Input.Hold ();
			Input.mousePosition = Vector3.zero;
			Input.mouseButton = false;
		}

		/// <summary>The keys held from the next frame on; none lets go of all.</summary>
		public static void Hold (params KeyCode[] keys) { Input.Hold (keys); }

		public static void Pointer (float x, float y, bool pressed) {
			Input.mousePosition = new Vector3 (x, y, 0);
			Input.mouseButton = pressed;
		}

		/// <summary>Mouse motion and scroll for the next frame.</summary>
		public static void Motion (float x, float y, float scroll) { Input.Move (x, y, scroll); }
	}
}
