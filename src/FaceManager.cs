/*
 * Renders one cube face. On creation it moves its mesh UVs into one random cell of an 8x8 texture
 * atlas, and each frame it picks a material from its Status or blends toward queued effects.
 * Effects are kept in the order added: the last one gives EventualStatus, and completing one
 * adopts its status and drops it together with every earlier effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceManager : TransitionManager
{
	public Material DefaultFace;
	public Material GroundFace;
	public Material GhostFace;
	public Material HotFace;
	public Material HiddenFace;

	public FaceStatus Status = FaceStatus.Hidden;
	public FaceStatus EventualStatus
	{ 
		get
		{ 
			if(effects.Count > 0)return effects[effects.Count - 1].Status;
			else return Status;
		} 
	}

	Material FaceMaterial(FaceStatus status)
	{
		switch(status)
		{
		case FaceStatus.Ground: return GroundFace;
		case FaceStatus.Ghost: return GhostFace;
		case FaceStatus.Hot: return HotFace;
		case FaceStatus.Hidden: return HiddenFace;
		default: return DefaultFace;
		}
	}

	Material[] transitionMaterials;
	Mesh mesh;
	void Awake()
	{
		int atlasIndex = Random.Range(0, 64);
		// Index 13 gives cell X = 1, Y = 5.
		int atlasIndexX = atlasIndex >> 3;
		int atlasIndexY = atlasIndex & 7;
		// MeshFilter.mesh gives this object its own mesh instance, so the UV edit touches only
		// this face; OnDestroy frees it.
		mesh = gameObject.GetComponent<MeshFilter>().mesh;
		// Odd X cells mirror U and even Y cells mirror V; (1 - sign) / 2 adds 1 only when
		// mirrored, so u becomes 1 - u and stays inside the cell. For X = 1, u maps to 0.125 * (2
		// - u).
		int signU = (atlasIndexX % 2 == 1) ? -1 : 1;
		int signV = (atlasIndexY % 2 == 1) ? 1 : -1;
		Vector2[] points = mesh.uv;
		for(int k = 0; k < mesh.uv.Length; k ++)
		{
			points[k] = 0.125f * 
			new Vector2(
				atlasIndexX + signU * points[k].x + (1 - signU) / 2,
				atlasIndexY + signV * points[k].y + (1 - signV) / 2
			);
		}
		mesh.uv = points;
		// One scratch material, overwritten on each render while effects are blending.
		transitionMaterials = new Material[] { new Material(DefaultFace) };
		transitionMaterials[0].name = "Transition Face";
	}

	List<FaceEffect> effects = new List<FaceEffect>();
	void Update()
	{
	}
	void LateUpdate()
	{
		// A hidden face is still drawn while any effect is pending, so transitions into or out of
		// Hidden stay visible.
		if(Status == FaceStatus.Hidden && effects.Count == 0)
		{
			GetComponent<Renderer>().enabled = false;
		}
		else
		{
			GetComponent<Renderer>().enabled = true;
		}
	}
	void OnWillRenderObject()
	{
		int effectNumber = 0;
		foreach(var effect in effects)
		{
			float progress = effect.Progress();
			// Effects below 1/256 progress are skipped, and if none pass, the plain status
			// material is used. Blending is chained: with progress 0.5 then 0.2, the scratch
			// material goes halfway from Status toward the first effect's material, then 20%
			// toward the second.
			if(progress > 1f/256)
			{
				if(effectNumber == 0)
				{
					transitionMaterials[0].CopyPropertiesFromMaterial(FaceMaterial(Status));
				}
				effectNumber ++;
				transitionMaterials[0].Lerp(transitionMaterials[0], FaceMaterial(effect.Status), progress);
			}
		}
		if(effectNumber == 0)
		{
			GetComponent<Renderer>().materials = new Material[] { FaceMaterial(Status) };
		}
		else
		{
			GetComponent<Renderer>().materials = transitionMaterials;
		}
	}

	public void AddEffect(FaceEffect effect)
	{
		effects.Add(effect);
	}
	public T AddEffect<T>() where T : FaceEffect
	{
		T result = gameObject.AddComponent<T>();
		effects.Add(result);
		return result;
	}

	public void CompleteEffect(FaceEffect effect)
	{
		Status = effect.Status;
		int index = effects.IndexOf(effect);
		// An unknown effect is only logged: index -1 makes the loop and RemoveRange remove
		// nothing, though Status was already taken from the effect.
		if(index < 0)
		{
			Debug.Log(effect + " does not affect " + this);
		}
		// Earlier effects are superseded, so they let go of this face before leaving the list.
		for(int i = 0; i < index; i ++)
		{
			effects[i].RemoveFromFace(this);
		}
		effects.RemoveRange(0, index + 1);
	}

	public void CloneStatus(FaceManager face)
	{
		// The target's old effects let go of it, so none of them completes it later.
		foreach(var effect in face.effects)
			effect.RemoveFromFace(face);
		face.effects.Clear();
		face.Status = Status;
		foreach(var effect in effects)
		{
			effect.ApplyToFace(face);
		}
	}

	void OnDestroy()
	{
		// Frees the material and mesh instance created in Awake.
		foreach(var mat in transitionMaterials)
			Destroy(mat);
		Destroy(mesh);
	}
}
