using UnityEngine;

/// <summary>
/// Shows in CubeDigits how many cubes are left in the source, the ones digit at the origin and
/// each higher place 4 units along x.
/// </summary>
public class CubeCounter : HUDElement {
	public int Count;
	public int Places = 2;
	CubeDigit[] digits;

	void Start () {
		digits = new CubeDigit[Places];
		for (int i = 0; i < Places; i++) {
			digits [i] = new CubeDigit ();
			GameObject digit = digits [i].CreateGameObject (gameObject);
			digit.transform.localPosition = 4 * i * Vector3.right;
			digit.transform.localRotation = Quaternion.identity;
		}
		Show ();
	}

	void Update () {
		foreach (CubeDigit digit in digits) {
			digit.Update (Time.unscaledDeltaTime);
		}
	}

	void Show () {
		for (int i = 0, place = 1; i < Places; i++, place *= 10) {
			digits [i].ChangeDigit (Count / place % 10);
		}
	}

	/// <summary>
	/// A cube has left the source for a piece.
	/// </summary>
	public void Decrement (ManagedTransition courier) {
		Count--;
		Show ();
	}

	public void Increment () {
		Count++;
		Show ();
	}
}
