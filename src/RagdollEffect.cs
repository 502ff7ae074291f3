/*
 * Each physics step, tilts two spine bones against the body's linear acceleration, so the upper
 * body leans away from speeding up and turning. The acceleration gets an upward bias, is turned
 * into local space, scaled per axis and clamped. It is then smoothed into lastAngle and clamped
 * again before being applied.
 */
using UnityEngine;

public class RagdollEffect : MonoBehaviour 
{
	public float Interpolation = 0.33f;
	public Transform Spine1;
	public Transform Spine2;
	public Transform Neck;

	public Vector3 Gravity = new Vector3(0, -1f, 0);
	public Vector3 AngleMul = new Vector3(-45,-45,-45);
	public Vector3 AngleMax = new Vector3(45,45,45);

	Vector3 lastAngle;

	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () 
	{
		var pos = transform.position;
		Vector3 linAccel;
		// Spine bones are only updated when LinearAcceleration returns true; otherwise they keep
		// their last rotation.
		if (Math3d.LinearAcceleration(out linAccel, pos, 6))
		{
			linAccel += Vector3.up * 2;
			Debug.DrawRay(pos, linAccel, Color.green);

			var local = transform.InverseTransformDirection(-linAccel);
			local.x *= AngleMul.x;
			local.y *= AngleMul.y;
			local.z *= AngleMul.z;

			float mod = 2;
			local.x = Mathf.Clamp(local.x, -AngleMax.x*mod, AngleMax.x*mod);
			local.y = Mathf.Clamp(local.y, -AngleMax.y*mod, AngleMax.y*mod);
			local.z = Mathf.Clamp(local.z, -AngleMax.z*mod, AngleMax.z*mod);

			// Example: local.x of 0.5 times AngleMul.x of -45 gives -22.5, within the ±90
			// pre-clamp; lerping from 0 by 0.33 gives about -7.4.
			lastAngle = Vector3.Lerp(lastAngle, local, Interpolation);

			lastAngle.x = Mathf.Clamp(lastAngle.x, -AngleMax.x, AngleMax.x);
			lastAngle.y = Mathf.Clamp(lastAngle.y, -AngleMax.y, AngleMax.y);
			lastAngle.z = Mathf.Clamp(lastAngle.z, -AngleMax.z, AngleMax.z);

			
			// The x component drives yaw and z drives roll; both spine bones receive the same
			// rotation.
			Spine1.localRotation = Quaternion.Euler(0, lastAngle.x, lastAngle.z);
			Spine2.localRotation = Quaternion.Euler(0, lastAngle.x, lastAngle.z);
		}
	}
}
