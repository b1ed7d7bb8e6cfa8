using UnityEngine;
using System.Collections;

/// <summary>
/// Carries a face that breaks away from text, from Epicenter; after a while the face fades out and
/// the backface goes.
/// </summary>
public class Backface : MonoBehaviour {
	public Vector3 Epicenter;
	public float SecondsBeforeFade = 1f;
	public float FadeSeconds = 1f;

	void Start () {
		StartCoroutine (FadeOut ());
	}

	public IEnumerator FadeOut () {
		yield return new WaitForSeconds (SecondsBeforeFade);
		TimedFade fade = gameObject.AddComponent<TimedFade> ();
		fade.SetStatus (FaceStatus.Hidden);
		fade.TotalSeconds = FadeSeconds;
		foreach (Transform child in transform) {
			fade.ApplyToFace (child.GetComponent<FaceManager> ());
		}
		yield return new WaitForSeconds (FadeSeconds);
		Destroy (gameObject);
	}
}
