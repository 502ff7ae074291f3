/*
 * Makes a child object sway against its parent's motion. Each physics step that yields an
 * acceleration sample for the parent's position, the reversed vector is moved into the parent's
 * local space and scaled. Each axis is clamped by PosOffsetMax and the result is blended into
 * lastOffset, which sets both a local position offset from the start position and a tilt.
 */
using UnityEngine;

public class AntennaEffect : MonoBehaviour
{
	public float Interpolation = 0.33f;
	public Vector3 PosOffsetMax = new Vector3(1, 0.5f, 1);
	public float Strength = 2;
	public float Pos2AngleMul = 45;
	Vector3 orgPos;
	Transform trans, parent;

	Vector3 lastOffset;
	Vector3 lastOffsetAngle;

	// Use this for initialization
	void Start()
	{
		trans = transform;
		parent = trans.parent;
		orgPos = trans.localPosition;
	}

	void FixedUpdate()
	{
		var p = parent.position;
		Vector3 accVec;
		if (Math3d.LinearAcceleration(out accVec, p))
		{
			accVec *= 0.1f;
			Debug.DrawRay(p, accVec, Color.green);
			var localAccVec = parent.InverseTransformDirection(-accVec);
			localAccVec *= Strength;
			localAccVec.x = Mathf.Clamp(localAccVec.x, -PosOffsetMax.x, PosOffsetMax.x);
			localAccVec.y = Mathf.Clamp(localAccVec.y, -PosOffsetMax.y, PosOffsetMax.y);
			localAccVec.z = Mathf.Clamp(localAccVec.z, -PosOffsetMax.z, PosOffsetMax.z);
			lastOffset = Vector3.Lerp(lastOffset, localAccVec, Interpolation);

			trans.localPosition = orgPos + lastOffset;

			// The pitch starts at -30 degrees and adds lastOffset.z times Pos2AngleMul. The roll
			// is -lastOffset.x times Pos2AngleMul, so an x offset of 0.5 with the default 45 rolls
			// by -22.5 degrees.
			trans.localRotation = Quaternion.Euler(
				-30 + lastOffset.z * Pos2AngleMul,
				0, 
				-lastOffset.x * Pos2AngleMul
				);
		}
	}
}
