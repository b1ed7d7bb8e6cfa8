/*
 * Holds an assembly-complete hook taking cube lists and control, doing nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameboardEffects : MonoBehaviour {

	public void AssemblyComplete (
		List<CubeManager> filledCubes,
		List<CubeManager> unfilledCubes,
		ControlHandler nextControl) {
	}
}
