/*
 * Builds a quintic Hermite segment that also fixes acceleration at each end. The constructor turns
 * each rotation into a velocity along its forward axis and an acceleration along its up axis. It
 * then stores six control vectors in p, with matching static weights in h, their first derivatives
 * in hp and their second derivatives in hpp.
 */
using UnityEngine;

public class QuinticHermite : Hermite {
	/// <summary>
	/// At its own end, each weight, or its derivative of the matching order, is 1 for its own
	/// quantity and 0 for the others; for example, startAccelerationSecondDerivative(0) = 1.
	/// </summary>
	private static Basis startPositionBasis = s => 1-s*s*s*(10-s*(15-6*s));
	private static Basis startVelocityBasis = s => s*(1-s*s*(6-s*(8-3*s)));
	private static Basis startAccelerationBasis = s => 0.5f*s*s*(1-s*(3-s*(3-s)));
	private static Basis endAccelerationBasis = s => 0.5f*s*s*s*(1-s*(2-s));
	private static Basis endVelocityBasis = s =>   -s*s*s*(4-s*(7-3*s));
	private static Basis endPositionBasis = s =>    s*s*s*(10-s*(15-6*s));

	private static Basis startPositionDerivative = s => -s*s*(30-s*(60-30*s));
	private static Basis startVelocityDerivative = s => 1-s*s*(18-s*(32-15*s));
	private static Basis startAccelerationDerivative = s => 0.5f*s*(2-s*(9-s*(12-5*s)));
	private static Basis endAccelerationDerivative = s => 0.5f*s*s*(3-s*(8-5*s));
	private static Basis endVelocityDerivative = s => -s*s*(12-s*(28-15*s));
	private static Basis endPositionDerivative = s =>  s*s*(30-s*(60-30*s));

	private static Basis startPositionSecondDerivative = s => -s*(60-s*(180-120*s));
	private static Basis startVelocitySecondDerivative = s => -s*(36-s*(96-60*s));
	private static Basis startAccelerationSecondDerivative = s =>  1-s*(9-s*(18-10*s));
	private static Basis endAccelerationSecondDerivative = s =>  s*(3-s*(12-10*s));
	private static Basis endVelocitySecondDerivative = s => -s*(24-s*(84-60*s));
	private static Basis endPositionSecondDerivative = s =>  s*(60-s*(180-120*s));

	public QuinticHermite(Vector3 StartPosition, Quaternion StartRotation, Vector3 EndPosition, Quaternion EndRotation) {
		// With an identity rotation, the start velocity becomes (0, 0, 20) and the start
		// acceleration (0, 400, 0), since the unit axes are scaled by scalar and by scalar
		// squared.
		float scalar = 20f;
		p = new Vector3[] {
			StartPosition,
			StartRotation * Vector3.forward * scalar,
			StartRotation * Vector3.up * scalar * scalar,
			EndRotation * Vector3.up * scalar * scalar,
			EndRotation * Vector3.forward * scalar,
			EndPosition
		};
		h = new Basis[] {startPositionBasis,startVelocityBasis,startAccelerationBasis,endAccelerationBasis,endVelocityBasis,endPositionBasis};
		hp = new Basis[] {startPositionDerivative,startVelocityDerivative,startAccelerationDerivative,endAccelerationDerivative,endVelocityDerivative,endPositionDerivative};
		hpp = new Basis[] {startPositionSecondDerivative,startVelocitySecondDerivative,startAccelerationSecondDerivative,endAccelerationSecondDerivative,endVelocitySecondDerivative,endPositionSecondDerivative};
	}
}
