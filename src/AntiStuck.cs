/*
 * Helps a rigidbody vehicle get unstuck and keeps it from staying upside down. While it moves
 * slower than VelocityThreshold and a ray or capsule cast ahead hits RaycastMask, a timer builds
 * up. Past StuckTimeThreshold the body is spun about world Y in the direction set through
 * SteerDirection. Separately, when it tips far and Player reports fewer than two grounded wheels,
 * opposite impulses at its top and bottom roll it back upright.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class AntiStuck : MonoBehaviour
{
	public Vector3 FrontPos = new Vector3(0f,0f,1f);
	public float RayDist = 2f;
	public float VelocityThreshold = 1f;
	public float StuckTimeThreshold = 1f;
	public float TorqueForce = 1.2f;
	public LayerMask RaycastMask;

	[Header("Capsule")]
	public bool UseCapsuleCast = false;
	public float CapsuleHeightHalf = 1f;
	public float CapsuleRadius = 0.75f;

	[Header("NeverUpsideDown")]
	public Vector2 CorrectionForces = new Vector2(0.2f, 0.5f);
	public float CorrectionAngularThreshold = 2.5f;

	Rigidbody body;
	Transform trans;
	float stuckTime = 0f;
	Player player = null;
	
	/// <summary>
	/// This can only be written from outside. Its sign picks the spin direction, and 0 gives no
	/// torque.
	/// </summary>
	public float SteerDirection {private get; set;}

	// Use this for initialization
	void Start ()
	{
		body = GetComponent<Rigidbody>();
		// A Player component is expected on the same object, because the upright check reads it
		// every frame.
		player = GetComponent<Player>();
		trans = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		bool isImmobile = body.velocity.sqrMagnitude < VelocityThreshold * VelocityThreshold;

		if (isImmobile)
		{
			if (UseCapsuleCast)
			{
				// The capsule's axis runs along local X through FrontPos, CapsuleHeightHalf to
				// each side, so the cast sweeps the vehicle's width ahead of it.
				Vector3 p1 = trans.TransformPoint( FrontPos + Vector3.right * CapsuleHeightHalf );
				Vector3 p2 = trans.TransformPoint( FrontPos - Vector3.right * CapsuleHeightHalf );

				bool isStuck = Physics.CapsuleCast (p1, p2, CapsuleRadius, trans.forward, RayDist, RaycastMask);
				
				if (isStuck)
				{
					Debug.DrawRay( p1, trans.forward * RayDist, Color.red, 0f, false);
					Debug.DrawRay( p2, trans.forward * RayDist, Color.red, 0f, false);
					// stuckTime counts only consecutive blocked, slow frames. A clear cast or
					// moving faster resets it.
					stuckTime += Time.deltaTime;
				}
				else
				{
					stuckTime = 0f;
				}
			}
			else
			{
				Vector3 frontPos = trans.TransformPoint( FrontPos );
				bool isStuck = Physics.Raycast (frontPos, trans.forward, RayDist, RaycastMask);
				
				if (isStuck)
				{
					Debug.DrawRay( frontPos, trans.forward * RayDist, Color.red );
					stuckTime += Time.deltaTime;
				}
				else
				{
					stuckTime = 0f;
				}
			}

			if (stuckTime > StuckTimeThreshold)
			{
				// Torque stops once the yaw rate reaches 5 rad/s, so the per-frame velocity
				// changes don't keep adding spin.
				if (Mathf.Abs(body.angularVelocity.y) < 5f)
				{
					body.AddTorque (0, SteerDirection * TorqueForce, 0, ForceMode.VelocityChange);
				}
			}
		}
		else
		{
			stuckTime = 0f;
		}

		// never completely upside down

		float upY = trans.up.y;

		// trans.up.y is 1 when upright, 0 on the side and negative when upside down.
		if (upY < 0.35f && player.WheelsGroundedCount < 2)
		{
			Vector3 av = body.angularVelocity;
			Vector2 av2d = new Vector2(av.x, av.z);

			// The correction applies only while roll and pitch rates are small, so it doesn't
			// fight a flip already under way.
			if (av2d.magnitude < CorrectionAngularThreshold)
			{
				// For example, up.y 0.05 uses the stronger y force, while 0.2 uses x.
				float force = upY < 0.1 ? CorrectionForces.y : CorrectionForces.x;
				// Equal and opposite impulses one unit above and below the centre cancel in linear
				// velocity and leave a pure turn of trans.up toward world up.
				body.AddForceAtPosition( Vector3.up * force, trans.position + trans.up, ForceMode.VelocityChange);
				body.AddForceAtPosition( -Vector3.up * force, trans.position - trans.up, ForceMode.VelocityChange);
			}
		}
	}
}
