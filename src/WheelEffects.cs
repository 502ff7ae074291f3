/*
 * Each physics step, reads the wheel collider's ground contact and publishes absolute slips and
 * ground flags for other scripts. It also toggles dust objects on ground tagged Ground, lays
 * skid-mark segments into the shared Skidmarks component and emits dust particles. Segments chain
 * through the id that AddSkidMark returns, and resetting it to -1 when slip drops starts a
 * separate mark. Particles come both from strong slip and from a timer that fires periodically on
 * soft ground.
 */
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class WheelEffects : MonoBehaviour
{
	public GameObject DustShapeFx = null;
    public GameObject DustShapeFxExtra = null;
    public float SlipLimit = 0.2f;
	public float SlipLimitSideways = 0.2f;
	public float SlipLimitParticles = 0.3f;
	public float WheelWidth = 1f;
	public float SegmentDist = 0.1f;
	public float IntensityMul = 0.15f;
	public float ParticleInterval = 0.5f;
	
	ParticleSystem particles;
	float particleIntervalCount = 0f;
	Vector3 lastSkidPos;
	/// <summary>
	/// -1 means no mark is in progress. Any other value is the previous segment's id, passed back
	/// so the next segment connects to it.
	/// </summary>
	int skidmarkID = -1;
	WheelCollider wheelCollider;
	Skidmarks skidmarks;

	public float ForwardSlip { get; private set; }
	public float SidewaysSlip { get; private set; }
	public bool IsSoftGround { get; private set; }
	public bool IsGrounded { get; private set; }
	
	void Start ()
	{
		skidmarks = GameObject.FindGameObjectWithTag("Skidmarks").GetComponent<Skidmarks>();
		wheelCollider = GetComponent<WheelCollider>();
		particles = GetComponentInChildren<ParticleSystem>();
		// The random starting offset keeps wheels from emitting their timed particles on the same
		// step.
		particleIntervalCount = UnityEngine.Random.Range(0f, ParticleInterval);
	}
	
	void FixedUpdate ()
	{
		WheelHit wheelHit;
		IsGrounded = wheelCollider.GetGroundHit(out wheelHit);
		IsSoftGround = IsGrounded && wheelHit.collider.CompareTag("Ground");
		DustShapeFx.SetActive(IsSoftGround);
        if (DustShapeFxExtra != null)
        {
            DustShapeFxExtra.SetActive(IsSoftGround);
        }
		if (IsGrounded)
		{
			ForwardSlip = Mathf.Abs(wheelHit.forwardSlip);
			SidewaysSlip = Mathf.Abs(wheelHit.sidewaysSlip);
		}
		else
		{
			ForwardSlip = 0;
			SidewaysSlip = 0;
		}

		// Slips are zeroed when the wheel is airborne, so with positive limits this branch only
		// runs on a real ground hit.
		if (ForwardSlip >= SlipLimit || SidewaysSlip >= SlipLimitSideways)
		{
			Vector3 skidPos = wheelHit.point;

			Vector3 dist = skidPos - lastSkidPos;
			// Segments closer than SegmentDist are skipped without clearing skidmarkID, so the
			// same mark continues once the wheel has moved far enough.
			if (dist.sqrMagnitude < (SegmentDist * SegmentDist))
			{
				return;
			}
			else if (wheelHit.collider.CompareTag("NoSkidmarks"))
			{
				return;
			}

			lastSkidPos = skidPos;
			
			// For example, sideways slip 0.4 against a limit of 0.2 and forward slip 0.1 against
			// 0.2 give max(2, 0.5) = 2. Times 0.15 that is 0.3, and the clamp caps any result at
			// 0.75.
			float intensity = IntensityMul * Mathf.Max(SidewaysSlip / SlipLimitSideways, ForwardSlip / SlipLimit);
			intensity = Mathf.Clamp(intensity, 0f, 0.75f);

			Color32 color = new Color32(40,40,40,0);

			// Soft ground gets its own tint, and every other surface uses the grey.
			if (IsSoftGround)
				color = new Color32(120, 20, 0, 0);
			
            skidmarkID = skidmarks.AddSkidMark (skidPos, Vector3.up, intensity, WheelWidth, skidmarkID, transform.forward, color);
		}
		else
		{
			skidmarkID = -1;
		}
		
		if (IsSoftGround)
		{
			// This emits on every step of strong slip, in addition to the timed emission below.
			if (ForwardSlip >= SlipLimitParticles ||  SidewaysSlip >= SlipLimitParticles)
			{
				if (particles != null) particles.Emit(1);
			}
		}
		particleIntervalCount += Time.deltaTime;

		if (IsSoftGround && particleIntervalCount > ParticleInterval) {
			// without this condition game freeze during death animation
			if (particles != null) particles.Emit(1);
			particleIntervalCount = 0f;
		}
	}
}
