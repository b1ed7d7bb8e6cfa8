/*
 * Adds nothing to TransitionManager; gizmo parts use it to run transitions individually.
 */
using UnityEngine;

public class GizmoComponent : TransitionManager
{		
	void Start()
	{
	}
}
