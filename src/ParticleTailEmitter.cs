/*
 * Emits single particles behind a vehicle while its soft-ground wheels slip. Emissions are spaced
 * by distance travelled, and each particle is rotated to match the parent's orientation.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class ParticleTailEmitter : MonoBehaviour
{
	public WheelEffects[] Wheels;
	public float SlipThreshold = 1f;
	public float EmitDist = 1.25f;
	
	ParticleSystem particles;
	ParticleSystem.EmitParams emitParams;
	Transform trans;
	Vector3 lastPos;
	Skidmarks skidmarks;

	// Use this for initialization
	void Start ()
	{
		particles = GetComponent<ParticleSystem>(); 
		emitParams = new ParticleSystem.EmitParams();
		trans = transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float totalSlip = 0;
		
		for (int i = 0; i < Wheels.Length; ++i)
		{
			if (Wheels[i].IsSoftGround)
			{
				// Only wheels on soft ground add to the total. For example, two such wheels each
				// with forward slip 0.4 and sideways slip 0.2 give 1.2, which is above the default
				// threshold of 1.
				totalSlip += Wheels[i].ForwardSlip + Wheels[i].SidewaysSlip;
			}
		}

		bool isSlipping = totalSlip > SlipThreshold;

		// Resetting the rotation each frame keeps the emitter unrotated in world space, so
		// particle orientation comes only from rotation3D.
		trans.rotation = Quaternion.identity;
		Vector3 pos = trans.position;

		if (isSlipping)
		{
			Vector3 dist = pos - lastPos;
			
			if (dist.sqrMagnitude > (EmitDist * EmitDist))
			{
				emitParams.rotation3D = transform.parent.eulerAngles;
				particles.Emit(emitParams, 1);
				// lastPos moves only when a particle is emitted, so the spacing is measured from
				// the last emission and not from the last frame.
				lastPos = pos;
			}
		}
	}
}
