/*
 * Emits a particle each time the object travels EmitDist. When enabled, it also draws a skid-mark
 * trail flattened to a fixed height beneath the object, with segments spaced SkidDist apart.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class WormTailEmitter : MonoBehaviour
{
	[Space]
	public bool DrawSkidmarks = false;
	public float EmitDist = 1.25f;
	public float SkidDist = 2f;
	
	ParticleSystem particles;
	ParticleSystem.EmitParams emitParams;
	Transform trans;
	Vector3 lastPos, lastSkidPos;
	Skidmarks skidmarks;
	int skidmarkID = -1;

	// Use this for initialization
	void Start ()
	{
		particles = GetComponent<ParticleSystem>();
		emitParams = new ParticleSystem.EmitParams();
		trans = transform;
		
		if (DrawSkidmarks)
		{
			// Skidmarks is looked up only here, so DrawSkidmarks must already be set at Start for
			// Update to draw.
			skidmarks = GameObject.FindGameObjectWithTag("Skidmarks").GetComponent<Skidmarks>();
		}
	}

	public void DiveEmit()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 pos = trans.position;
		Vector3 dist = pos - lastPos;

		if (dist.sqrMagnitude > (EmitDist * EmitDist))
		{
			emitParams.rotation3D = transform.eulerAngles;
			particles.Emit(emitParams, 1);
			lastPos = pos;
		}
		
		if (DrawSkidmarks)
		{
			// Below y -3 nothing is drawn and lastSkidPos stays put, so the next drawn segment is
			// measured from the last one that was drawn.
			if (pos.y < -3f)
			{
				return;
			}
			
			// The position is flattened to y 0.1 before measuring, so only horizontal movement
			// counts toward SkidDist.
			pos.y = 0.1f;
			dist = pos - lastSkidPos;

			if (dist.sqrMagnitude < (SkidDist * SkidDist))
			{
				return;
			}
			
			// For example, reappearing 25 units away gives 625, which exceeds 400, so a new mark
			// starts instead of one long stretched segment.
			if (dist.sqrMagnitude > 20f * 20f)
				skidmarkID = -1;
			
			lastSkidPos = pos;
			float intensity = 0.3f;
			Color32 color = new Color32 (120, 20, 0, 0);
			
			skidmarkID = skidmarks.AddSkidMark (pos, Vector3.up, intensity, 2f, skidmarkID, transform.forward, color);
		}
	}
}
