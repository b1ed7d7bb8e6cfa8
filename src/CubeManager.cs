/*
 * Builds a cube from six face objects set half a unit out along each cardinal direction, and keeps
 * a static registry of live cubes. Faces are looked up through the axes mapping, so callers name a
 * face by direction while the array stays in spawn order. Cubes link to each other in pairs
 * through neighbors. SeparateNeighbors breaks those links while fading the touching faces.
 * Jettison takes a cube out of the registry, fades every face and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CubeManager : TransitionManager
{
	public FaceManager FacePrefab;
	FaceManager[] faces;
	/// <summary>
	/// Slot order for faces and direction indices: slot i sits at 0.5 * cardinal[i], which places
	/// the six faces of a unit cube centred on this transform.
	/// </summary>
	Vector3[] cardinal = new Vector3[] {
		Vector3.right, Vector3.left,
		Vector3.up, Vector3.down,
		Vector3.forward, Vector3.back,
	};

	void Awake()
	{
		faces = new FaceManager[6];
		for(int i = 0; i < 6; i ++ )
		{
			faces[i] = Instantiate(FacePrefab);
			faces[i].transform.parent = transform;
			faces[i].transform.localPosition = 0.5f * cardinal[i];
			// FromToRotation points the prefab's local forward along the slot's direction.
			faces[i].transform.localRotation = Quaternion.FromToRotation(Vector3.forward, cardinal[i]);
		}

		for(int i = 0; i < 6; i ++ )
		{
			faces[i].transform.parent = transform;
			faces[i].gameObject.GetComponent<MeshRenderer>().probeAnchor = transform;
		}

		AvailableCubes.Add(this);

		DontDestroyOnLoad(this);
	}

	public Axes axes = new Axes(Axes.X, Axes.Y, Axes.Z);
	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + 0.5f * (axes * IntVector.right).ToVector3());
		Gizmos.color = Color.green;
		Gizmos.DrawLine(transform.position, transform.position + 0.5f * (axes * IntVector.up).ToVector3());
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + 0.5f * (axes * IntVector.forward).ToVector3());
	}

	public FaceManager GetFace(int index)
	{
		// Turns index into a signed axis, maps it through the inverse of axes and back to a slot,
		// so the face returned depends on axes; with the identity axes set in the field, slot
		// equals index.
		return faces[IntVector.AxisToIndex(axes.Inverse().AxisToIndex(IntVector.IndexToAxis(index)))];
	}

	public FaceManager ReplaceFace(int index)
	{
		int updateIndex = IntVector.AxisToIndex(axes.Inverse().AxisToIndex(IntVector.IndexToAxis(index)));
		var oldOne = faces[updateIndex];
		faces[updateIndex] = Instantiate(FacePrefab);
		faces[updateIndex].transform.parent = transform;
		faces[updateIndex].transform.localPosition = 0.5f * cardinal[updateIndex];
		faces[updateIndex].transform.localRotation = Quaternion.FromToRotation(Vector3.forward, cardinal[updateIndex]);
		// The replacement starts hidden; the old face is returned still parented and not
		// destroyed, so the caller decides what happens to it.
		faces[updateIndex].Status = FaceStatus.Hidden;
		return oldOne;
	}

	static List<CubeManager> availableCubes = new List<CubeManager>();
	public static List<CubeManager> AvailableCubes { get { return availableCubes; } }

	void OnDestroy()
	{
		availableCubes.Remove(this);
	}

	public static void EstablishNeighbors(CubeManager first, int toAxis, CubeManager second)
	{
		first.neighbors[IntVector.AxisToIndex(toAxis)] = second;
		// toAxis is a signed axis, so negating it gives the opposite slot and the link is recorded
		// on both cubes.
		second.neighbors[IntVector.AxisToIndex(-toAxis)] = first;
	}
	public CubeManager[] neighbors = new CubeManager[6];

	public void SeparateNeighbors(FaceStatus status)
	{
		for(int k = 0; k < 6; k ++)
		{
			if(neighbors[k] != null)
			{
				var fade = GetFace(k).gameObject.AddComponent<ProximityFadeIn>();
				fade.SetStatus(status);
				var oppositeFace = neighbors[k].GetFace(IntVector.OppositeIndex(k));
				fade.Counterpart = oppositeFace.gameObject;
				fade.ApplyToFace(GetFace(k));
				fade.ApplyToFace(oppositeFace);
				// Both sides are cleared so neither cube still points at the other.
				neighbors[k].neighbors[IntVector.OppositeIndex(k)] = null;
				neighbors[k] = null;
			}
		}
	}

	
	public int FreeAxis()
	{
		var freeAxes = new List<int>();
		for(int k = 0; k < 6; k ++)
		{
			if(neighbors[k] == null)freeAxes.Add(IntVector.IndexToAxis(k));
		}

		if(freeAxes.Count > 0)return freeAxes[Random.Range(0, freeAxes.Count)];

		// With all six sides linked, any direction is returned; integer Random.Range excludes 6.
		return IntVector.IndexToAxis(Random.Range(0, 6));
	}

	public void Jettison(ManagedTransition sender = null)
	{
		float time = Random.Range(2f, 4f);
		EnablePhysics();
		AvailableCubes.Remove(this);
        TimedFade fadesOut = gameObject.AddComponent<TimedFade>();
        fadesOut.TotalSeconds = 2.0f;
        // The Destroy delay below adds the 2-second fade length to this same offset, so time 3
        // gives destruction after 5 seconds.
        fadesOut.Advance(-time);
        fadesOut.SetStatus(FaceStatus.Hidden);
        foreach(var face in faces)
        {
            fadesOut.ApplyToFace(face);
        }
        Destroy(gameObject, time + 2.0f);
	}
}
