/*
 * Builds a cubic Hermite segment: four control vectors go into p and, at matching indices, fixed
 * static weight functions go into h, their first derivatives into hp and their second derivatives
 * into hpp.
 */
using UnityEngine;

public class CubicHermite : Hermite {
	/// <summary>
	/// At s = 0.5 the position weights are 0.5 each and the velocity weights are 0.125 and -0.125.
	/// </summary>
	private static Basis startPositionBasis = s => 1-s*s*(3-2*s);
	private static Basis startVelocityBasis = s => s*(1-s*(2-s));
	private static Basis endVelocityBasis = s => -s*s*(1-s);
	private static Basis endPositionBasis = s => s*s*(3-2*s);

	private static Basis startPositionDerivative = s => -s*(6-6*s);
	private static Basis startVelocityDerivative = s => 1-s*(4-3*s);
	private static Basis endVelocityDerivative = s => -s*(2-3*s);
	private static Basis endPositionDerivative = s => s*(6-6*s);

	private static Basis startPositionSecondDerivative = s => -6+12*s;
	private static Basis startVelocitySecondDerivative = s => -4+6*s;
	private static Basis endVelocitySecondDerivative = s => -2+6*s;
	private static Basis endPositionSecondDerivative = s => 6-12*s;

	public CubicHermite(Vector3 StartPosition, Vector3 StartVelocity, Vector3 EndPosition, Vector3 EndVelocity) {
		// End velocity comes before end position here, matching the order of every weight array
		// below.
		p = new Vector3[] {StartPosition, StartVelocity, EndVelocity, EndPosition};
		h = new Basis[] {startPositionBasis, startVelocityBasis, endVelocityBasis, endPositionBasis};
		hp = new Basis[] {startPositionDerivative, startVelocityDerivative, endVelocityDerivative, endPositionDerivative};
		hpp = new Basis[] {startPositionSecondDerivative, startVelocitySecondDerivative, endVelocitySecondDerivative, endPositionSecondDerivative};
	}
}
