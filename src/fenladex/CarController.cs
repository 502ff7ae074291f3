/*
 * Drives a rigidbody car through four WheelColliders, with 0 and 1 the steered front wheels and 2
 * and 3 the rear. Start must run before Move to cache body and split FullTorqueOverAllWheels into
 * a per-wheel engineTorque. Move clamps its inputs, steers, sets brakes, realigns the velocity
 * with the yaw, applies drive, caps speed and updates the wheel visuals. Update copies
 * centerOfMassOffset into the center of mass about once a second.
 */
using System;
using UnityEngine;

namespace fenladex
{
	public class CarController : MonoBehaviour
	{
		[SerializeField] private CarDriveType CarDriveType = CarDriveType.FourWheelDrive;
		[SerializeField, Header("Wheels")] private WheelCollider[] WheelColliders = new WheelCollider[4];
		[SerializeField] private Transform[] WheelMeshes = new Transform[4];
		[SerializeField] private Transform[] WheelContainers = new Transform[4];

		[SerializeField, Range(0f, 1f)] private float SteerHelper = 0.5f; // 0 is raw physics , 1 the car will grip in the direction it is facing
		[SerializeField] private float FullTorqueOverAllWheels = 1000f; // reference torque
		[SerializeField] private float MaximumSteerAngle;
		[SerializeField] private float MaxHandbrakeTorque = 50000f;     // maximum torque the handbrake can exert
		[SerializeField] private float basebrakeTorque = 400f;
		[SerializeField] private SpeedType SpeedType;		            // Speed measured by the controller (MPH or KPH)
		[SerializeField] private Vector2 MaxWheelRPM = new Vector2(1000, 1500); // Slow down power when reaching this
		[SerializeField, Space] private Transform centerOfMassOffset;   // Used to recalc center of mass

		public float TorqueMul = 1f;

		public float Topspeed { get; set; }
		public float CurrentSteerAngle { get { return steerAngle; } }
		public float Revs { get; private set; }
		public float AccelInput { get; private set; }
		public float AvgWheelRPM
		{
			get
			{
				float sum = 0;
				for (int i = 0; i < WheelColliders.Length; i++)
				{
					// Absolute values keep wheels spinning backward from cancelling forward ones.
					sum += Mathf.Abs(WheelColliders[i].rpm);
				}
				return sum / WheelColliders.Length;
			}
		}

		// ---
		private Quaternion[] wheelMeshLocalRotations;
		private Vector3 prevpos, pos;
		private float steerAngle, steerAngleAnim;
		private float oldRotation;
		private float engineTorque;
		private Rigidbody body;
		private const float reversingThreshold = 0.01f;
		private float centerTime; 
		// ---


		private void Start()
		{
			body = GetComponent<Rigidbody>();
			
			wheelMeshLocalRotations = new Quaternion[4];
			for (int i = 0; i < 4; i++)
			{
				wheelMeshLocalRotations[i] = WheelMeshes[i].localRotation;
			}

			// The per-wheel share is 250 for 1000 over four driven wheels, or 500 for two.
			engineTorque = FullTorqueOverAllWheels / (CarDriveType == CarDriveType.FourWheelDrive ? 4f : 2f);
		}

		private void Update()
		{
			centerTime += Time.deltaTime;
			if (centerTime > 1)
			{
				body.centerOfMass = centerOfMassOffset.localPosition;
				centerTime = 0;
			}
		}

		public void Move(float steering, float accel, float handbrake)
		{
			steering = Mathf.Clamp(steering, -1, 1);
			AccelInput = Mathf.Clamp(accel, -1, 1);
			handbrake = Mathf.Clamp(handbrake, 0, 1);

			//  ---  Turning
			steerAngle = steering * MaximumSteerAngle;
			WheelColliders[0].steerAngle = steerAngle;
			WheelColliders[1].steerAngle = steerAngle;
			steerAngleAnim = MathExtra.MoveTowards(steerAngleAnim, steerAngle, Time.deltaTime * 270);
			WheelContainers[0].localRotation = Quaternion.Euler(0, steerAngleAnim, 0);
			WheelContainers[1].localRotation = Quaternion.Euler(0, steerAngleAnim, 0);
			// ---
			
			//  ---  Brakes
			float torque = 0f;
			// Coasting, with raw accel below 0.1 in size, applies basebrakeTorque. The handbrake
			// adds up to MaxHandbrakeTorque, and every wheel gets the sum.
			if (Mathf.Abs(accel) < 0.1f)
			{
				torque = basebrakeTorque;
			}
			if (handbrake > 0f)
			{
				torque += handbrake * MaxHandbrakeTorque;
			}

			for (int i = 0; i < WheelColliders.Length; i++)
			{	
				WheelColliders[i].brakeTorque = torque;
			}
			// ---

			
			SteerHelperDo();

			ApplyDrive(AccelInput);
			
			CapSpeed();

			// wheel visuals
			float rpmToDegreesThisFrame = 6f * Time.deltaTime;
			for (int i = 0; i < WheelColliders.Length; ++i)
			{
				Quaternion quat;
				Vector3 position;
				WheelColliders[i].GetWorldPose(out position, out quat);
				WheelMeshes[i].Rotate(WheelColliders[i].rpm * rpmToDegreesThisFrame, 0f, 0f, Space.Self);
				// Only the pose's position is used; the mesh rotation builds up through Rotate.
				WheelContainers[i].position = position;
			}
		}
		
		private void CapSpeed()
		{
			// Speed is converted from m/s to the chosen unit and compared with Topspeed. Above it,
			// the velocity is rescaled to Topspeed converted back, so 90 KPH caps at 25 m/s.
			float speed = body.velocity.magnitude;
			switch (SpeedType)
			{
				case SpeedType.MPH:
					speed *= 2.2369363f;
					if (speed > Topspeed)
						body.velocity = (Topspeed / 2.2369363f) * body.velocity.normalized;
					break;
				case SpeedType.KPH:
					speed *= 3.6f;
					if (speed > Topspeed)
                    {
						body.velocity = (Topspeed / 3.6f) * body.velocity.normalized;
					}
					break;
			}
		}

		// Apply the main motor power to the wheels
		private void ApplyDrive(float accel)
		{
			switch (CarDriveType)
			{
				case CarDriveType.FourWheelDrive:
					float thrustTorque = accel * engineTorque;
					for (int i = 0; i < 4; i++)
					{
						var col = WheelColliders[i];

						float thrustTorqueFinal = thrustTorque * TorqueMul;

						// Four-wheel torque fades linearly to zero as rpm goes from MaxWheelRPM.x
						// to .y, so half applies at 1250 rpm. The two-wheel modes don't fade.
						float torqueAmount = Mathf.InverseLerp(MaxWheelRPM.x, MaxWheelRPM.y, col.rpm);
						col.motorTorque = Mathf.Lerp(thrustTorqueFinal, 0, torqueAmount); // Apply lerped torque.
					}
					break;
				case CarDriveType.FrontWheelDrive:
					thrustTorque = accel * engineTorque;
					WheelColliders[1].motorTorque = WheelColliders[0].motorTorque = thrustTorque * TorqueMul;
					break;
				case CarDriveType.RearWheelDrive:
					thrustTorque = accel * engineTorque;
					WheelColliders[2].motorTorque = WheelColliders[3].motorTorque = thrustTorque * TorqueMul;
					break;
			}

		}

		private void SteerHelperDo()
		{
			for (int i = 0; i < 4; i++)
			{
				WheelHit wheelhit;
				WheelColliders[i].GetGroundHit(out wheelhit);
				// If any wheel is off the ground, the call returns before oldRotation is updated.
				if (wheelhit.normal == Vector3.zero)
					return; // wheels aren't on the ground so don't realign the rigidbody velocity
			}

			// this if condition ensures that we wont interfere with dir changes while the cars wheels
			// are off the ground and we are drifting or something similar
			if (Mathf.Abs(oldRotation - transform.eulerAngles.y) < 10f)
			{
				// Velocity turns by SteerHelper times the yaw change since the last call. Changes
				// of 10 degrees or more are not applied, including a wrap from 359 to 1.
				var turnadjust = (transform.eulerAngles.y - oldRotation) * SteerHelper;
				Quaternion velRotation = Quaternion.AngleAxis(turnadjust, Vector3.up);
				body.velocity = velRotation * body.velocity;
			}
			oldRotation = transform.eulerAngles.y;
		}

	}
}
