/*
 * Turns touch input into CarController.Move calls. Update ramps steerLeft or steerRight while a
 * non-GUI touch is in the left or right ScreenSideThreshold fraction of the screen, and zeroes a
 * side when it is released. FixedUpdate clamps both and steers by their difference at full
 * throttle. It also passes that steer value to AntiStuck.
 */
using UnityEngine;

namespace fenladex
{
	[RequireComponent(typeof(CarController))]
	[RequireComponent(typeof(AntiStuck))]
	public class CarUserControl : MonoBehaviour
	{
		public float OverrideSteerLeft { get; set; }
		public float OverrideSteerRight { get; set; }

		public float ScreenSideThreshold = 0.33f;

		private CarController car;

		private float throttle;
		private float steerLeft;
		private float steerRight;

		private input.TouchInputV2 touchInput;
		private AntiStuck antiStuck;
		private GameSettings settings;
		private Player player;

		private void Start()
		{
			throttle = 1;
			steerLeft = 0;
			steerRight = 0;

			car = GetComponent<CarController>();
			player = GetComponent<Player>();
			touchInput = Dependencies.Get<input.TouchInputV2>();
			antiStuck = GetComponent<AntiStuck>();
			settings = Dependencies.Get<Persistent>().SavedData.Settings;
		}

		private void Update()
		{
			bool leftTouched = false;
			bool rightTouched = false;

			// SteeringSmooth 0 steers fully at once. Values 1 and 2 ramp a single touch to full in
			// about 1/8 s and 1/2 s.
			float sideRampUpSpeed = 1;
			if (settings.SteeringSmooth == 1)
			{
				sideRampUpSpeed = Time.deltaTime * 8f;
			}
			else if (settings.SteeringSmooth == 2)
			{
				sideRampUpSpeed = Time.deltaTime * 2f;
			}

			for (int i = 0; i < touchInput.TouchCount; i++)
			{
				var touchpoint = touchInput.GetTouch(i);
				if (touchpoint.IsOverGui)
				{
					continue;
				}

				float x = touchpoint.Position.x;
				if (x < Screen.width * ScreenSideThreshold)
				{
					steerLeft += sideRampUpSpeed;
					leftTouched = true;
				}
				if (x > Screen.width * (1f - ScreenSideThreshold))
				{
					steerRight += sideRampUpSpeed;
					rightTouched = true;
				}
			}

			if (!rightTouched) { steerRight = 0; }
			if (!leftTouched) { steerLeft = 0; }

		}

		private void FixedUpdate()
		{
			float handbrake = 0;

			throttle = Mathf.Clamp(throttle, -1, 1);
			steerLeft = Mathf.Clamp(steerLeft, 0, 1);
			steerRight = Mathf.Clamp(steerRight, 0, 1);

			float steer = steerRight - steerLeft;

			// Holding both sides cancels steering and applies a 0.04 handbrake.
			if (steerLeft > 0 && steerRight > 0)
			{
				handbrake = 0.04f;
			}

			car.Move(steer, throttle, handbrake);
			antiStuck.SteerDirection = steer;
		}
	}
}
