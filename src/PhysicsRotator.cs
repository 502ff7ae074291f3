/*
 * Each physics step sets the rigidbody's yaw to Rotation, converting radians to degrees. With
 * AutoRotation, it first adds RotationSpeed radians, a fixed amount per step.
 */
using UnityEngine;

public class PhysicsRotator : MonoBehaviour {
	public bool AutoRotation;
	Rigidbody body;
	
	Quaternion quat;

	public float Rotation = 1;
	public float RotationSpeed = 0.7f;

	void Start () {
		quat = new Quaternion();
		body = GetComponent<Rigidbody>();
	}

	void FixedUpdate () {
		if ( AutoRotation ) {
			Rotation += RotationSpeed;
		}
		quat.eulerAngles = new Vector3(0, Rotation*Mathf.Rad2Deg, 0);
		body.MoveRotation(quat);
	}
}
