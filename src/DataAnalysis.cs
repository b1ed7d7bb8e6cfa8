/*
 * Plain data holders: FusedFacePair couples two faces, and FillResult gathers cubes, face pairs
 * and faces into separate lists that start empty rather than null, and prints their counts through
 * Report.
 */
using UnityEngine;
using System.Collections.Generic;

public struct FusedFacePair
{
	public FaceManager FaceA, FaceB;
	public FusedFacePair(FaceManager faceA, FaceManager faceB)
	{
		FaceA = faceA;
		FaceB = faceB;
	}
}



public class FillResult
{
	/// <summary>
	/// No constructor sets this, so it stays null until assigned.
	/// </summary>
	public Gamepiece gamepiece;
	public List<CubeManager> FilledCubes = new List<CubeManager>();
	public List<CubeManager> UnfilledCubes = new List<CubeManager>();
	public List<FusedFacePair> GameboardPairs = new List<FusedFacePair>();
	public List<FusedFacePair> OutsidePairs = new List<FusedFacePair>();
	public List<FaceManager> BoundaryFaces = new List<FaceManager>();
	public List<FaceManager> FreeFaces = new List<FaceManager>();
	
	public void Report()
	{
		// Counts are logged one per line, in the same order as the fields.
		Debug.Log("Filled:   " + FilledCubes.Count);
		Debug.Log("Unfilled: " + UnfilledCubes.Count);
		Debug.Log("GB Pairs: " + GameboardPairs.Count);
		Debug.Log("OB Pairs: " + OutsidePairs.Count);
		Debug.Log("Boundary: " + BoundaryFaces.Count);
		Debug.Log("Free:     " + FreeFaces.Count);
	}
}
