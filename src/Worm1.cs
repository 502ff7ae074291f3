/*
 * Drives a segmented worm monster that weaves toward its target on the ground, then dives when
 * blocked or after enough attacks. Each Update moves the head with UpdateHeadChasePlayer or
 * UpdateHeadDive, writes it to body, and drags the body rigidbodies built in Start behind it.
 * stuckOrDivingTime holds the state: above half of StuckTimeLimit the worm is diving. Above the
 * full limit, or when it is older than RelocateAge and farther than OutOfViewDist from the target,
 * Relocate respawns it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Worm1 : BaseMonster
{
	[Header("Speed")]
	public float Speed = 20;
	public float SpeedAfterAttack = 12;
	public float MinSpeed = 12;
	public float MaxSpeed = 40;
	public AnimationCurve TurnSpeedCurve;

	[Space]
	public float TargetPlayerDist = 15;
	public float TargetPlayerDistThreshold = 4.4f;
	public float TargetPlayerDistShrinkSpeed = 1f;
	public Vector2 LocationAngleOffset = new Vector2(40, 80);
	[Space]
	public float SpeedChangeUp = 8;
	public float SpeedChangeDown = 20;
	[Space]
	public float TurnSpeed = 0.14f;
	public float SpeedSlowDownFromTurn = 13;
	public float StuckTimeLimit = 4f;

	public int BodyCount = 10;
	public float OutOfViewDist = 80f;
	public float SegmentLen = 2;

	[Header("Behaviour")]
	public float AvoidDist = 5;
	public float RelocateAge = 15;
	public int AttacksBeforeDive = 2;

	[Header("Other")]
	public GameObject BodyPart;
	public WormTailEmitter Emitter;

	public LayerMask OtherMonsterMask;
	private RaycastHit[] hitBuffer = new RaycastHit[5];

	[Header("FX")]
	public float ParticleInterval = 0.1f;

	[Header("Read only"), SerializeField, fenladex.ReadOnly]
	private float currentSpeed;
	[SerializeField, fenladex.ReadOnly]
	private float currentTargetPlayerDist;

	private float wormScale;
	private List<Rigidbody> bodyParts;

	private float animTime;
	private Vector3 lastMoveDir;
	private Vector3 lastAcceptedMoveDir;

	private float age;
	private float stuckOrDivingTime;
	private int attacksSinceDive;
	private int commitedAvoid;
	private Vector3 headPosition;

	private void ResetCurrentTargetPlayerDist ()
	{
		currentTargetPlayerDist = TargetPlayerDist;
	}

	void Awake ()
	{
		// The saved difficulty times the manager's multiplier scales the listed tunables; MinSpeed
		// and SpeedChangeDown keep their set values.
		float diff = Dependencies.Get<Persistent>().SavedData.Settings.Difficulty;
		float monsterDiff = Dependencies.Get<MonsterManager>().MonsterDifficultyMul;
		
		float mul = diff * monsterDiff;

		Speed *= mul;
		SpeedAfterAttack *= mul;
		MaxSpeed *= mul;
		TargetPlayerDistThreshold *= mul;
		SpeedChangeUp *= mul;
	}

	protected override void Start()
	{
		// Relocate calls Start while body is null, so once body is set this return keeps the
		// segments from being built twice.
		if (body != null) { return; }

		base.Start();

		var hurt = GetComponent<fenladex.Hurter>();
		// Only initiating attacks count toward a dive. Any damage still drops the speed to
		// SpeedAfterAttack and resets the chase distance.
		hurt.OnDamageMade += (dmg, initAttack) => {
			if (initAttack)
			{
				++attacksSinceDive;
				if (attacksSinceDive >= AttacksBeforeDive)
				{
					Dive();
				}
			}
			currentSpeed = SpeedAfterAttack;
			ResetCurrentTargetPlayerDist();
		};

		animTime = 0;
		lastMoveDir = Vector3.forward;

		bodyParts = new List<Rigidbody>();
		bodyParts.Add(GetComponent<Rigidbody>());

		wormScale = Random.Range(0.8f, 1.2f);
		float scale = wormScale;
		float colliderScale = wormScale;
		var pos = trans.position;

		trans.localScale *= scale;

		// Each segment sits SegmentLen*scale behind the one before along -Z and is 0.05 smaller.
		// With wormScale 1 and 10 parts, the last one gets scale 0.55.
		for (int i = 0; i < BodyCount; i++)
		{
			pos += -Vector3.forward * SegmentLen * scale;
			var part = Instantiate(BodyPart);
			part.transform.SetParent(trans.parent, false);
			part.transform.position = pos;
			part.transform.localScale *= scale;
			var collider = part.GetComponent<CapsuleCollider>();
			collider.radius *= colliderScale;
			bodyParts.Add(part.GetComponent<Rigidbody>());
			scale -= 0.05f;
			colliderScale -= 0.05f;
		}

		Destroy(BodyPart);

		Monsters.Add(this);
	}

	public float CurrentSpeed { get { return currentSpeed; } }

	void OnDestroy ()
	{
		if (Monsters.Contains(this))
		{
			Monsters.Remove(this);
		}
	}

	void SetBodyPos (Rigidbody body, Vector3 pos)
	{
		body.position = pos;
	}

	void Update ()
	{
		age += Time.deltaTime;

		if (stuckOrDivingTime > StuckTimeLimit * 0.5f)
		{
			// dive
			UpdateHeadDive();
			
			// Dive particles are emitted only while the timer is between 50% and 55% of
			// StuckTimeLimit.
			if (stuckOrDivingTime < StuckTimeLimit * 0.55)
			{
				Emitter.DiveEmit();
			}

			Debug.DrawRay(headPosition, Vector3.up * 20, Color.blue);
			stuckOrDivingTime += Time.deltaTime;
		}
		else
		{
			// normal
			UpdateHeadChasePlayer();
		}

		SetBodyPos(body, headPosition);
		UpdateSegments();

		var pos = body.position;
		float d = (targetTrans.position - pos).magnitude;
		if ((age > RelocateAge && d > OutOfViewDist) || stuckOrDivingTime > StuckTimeLimit)
		{
			Relocate(Vector3.zero, false);
		}
	}

	void UpdateHeadDive ()
	{
		// Pulls the heading down by deltaTime each frame, so the dive steepens over time.
		var moveDir = lastAcceptedMoveDir;
		moveDir.y -= 1 * Time.deltaTime;
		moveDir.Normalize();
		lastAcceptedMoveDir = moveDir;

		var dist = currentSpeed * Time.deltaTime;
		var pos = body.position;
		pos += moveDir * dist;
		headPosition = pos;
	}

	void UpdateHeadChasePlayer ()
	{
		var moveDir = targetTrans.position - body.position;
		moveDir.y = 0;
		float d = moveDir.magnitude;
		moveDir.Normalize();

		// The worm speeds up beyond the target distance plus the threshold and slows inside it
		// minus the threshold. Inside that band it shrinks the wanted distance to close in; with
		// 15 and 4.4 the band is 10.6 to 19.4.
		if (d > currentTargetPlayerDist + TargetPlayerDistThreshold)
		{
			currentSpeed += SpeedChangeUp * Time.deltaTime;
		}
		else if (d < currentTargetPlayerDist - TargetPlayerDistThreshold)
		{
			currentSpeed -= SpeedChangeDown * Time.deltaTime;
		}
		else
		{
			currentTargetPlayerDist -= TargetPlayerDistShrinkSpeed * Time.deltaTime;
		}

		currentSpeed = Mathf.Clamp(currentSpeed, MinSpeed, MaxSpeed);

		if (currentSpeed > MinSpeed)
		{
			// Above MinSpeed, turning costs speed in proportion to the change of heading.
			currentSpeed -= (moveDir - lastMoveDir).magnitude * SpeedSlowDownFromTurn * Time.deltaTime;
		}

		currentSpeed = Mathf.Clamp(currentSpeed, MinSpeed, MaxSpeed);

		float moveDist = currentSpeed * Time.deltaTime * MoveSpeedMul;
		// The turn limit in radians grows with the distance moved. It is shaped by TurnSpeedCurve,
		// sampled at the speed's 0..1 position between MinSpeed and MaxSpeed.
		float turnAmount = moveDist * TurnSpeed * TurnSpeedCurve.Evaluate(Mathf.InverseLerp(MinSpeed, MaxSpeed, currentSpeed));
		moveDir = Vector3.RotateTowards(lastMoveDir, moveDir, turnAmount, 0);
		lastMoveDir = moveDir;

		// The sine of curv weaves the heading sideways. The sine of height sets the head's Y
		// between -1.1 and 2.1. Both are read before animTime advances.
		float height = animTime * 0.5f;
		float curv = animTime * 0.3f;
		animTime += moveDist * 0.5f + 3.0f * Time.deltaTime;

		var right = Vector3.Cross(moveDir, Vector3.up);
		moveDir += right * Mathf.Sin(curv) * Mathf.Clamp01(moveDist);
		moveDir.Normalize();
		
		var pos = body.position;

		Debug.DrawRay(pos, moveDir * 5, Color.yellow);

		// A blocked frame adds to stuckOrDivingTime, and a clear frame resets it to zero.
		if (CheckForObstacles(ref moveDir, ref pos, moveDist * 4))
		{
			Debug.DrawRay(pos, moveDir * 5, Color.red);

			stuckOrDivingTime += Time.deltaTime;
		}
		else
		{
			stuckOrDivingTime = 0;
		}

		pos += moveDir * moveDist;
		pos.y = Mathf.Sin(height) * 1.6f + 0.5f;

		lastAcceptedMoveDir = moveDir;
		headPosition = pos;
	}

	/// <summary>
	/// Pushes this worm and any other monster within AvoidDist apart, then sphere-casts ahead at y
	/// 0. On a hit it steers along the obstacle, keeps the side it chose first in commitedAvoid
	/// until Relocate clears it, and dives if a ray that way is also blocked. Returns true when the
	/// forward cast hit.
	/// </summary>
	bool CheckForObstacles (ref Vector3 dir, ref Vector3 pos, float raycastDist)
	{
		raycastDist = Mathf.Clamp(raycastDist, SegmentLen * 2, 1000);
		float sphereCastSize = 1.75f;

		for (int i = 0; i < Monsters.Count; i++)
		{
			var monster = Monsters[i];
			if (monster == this)
			{
				continue;
			}

			var diff = pos - monster.Pos;

			if (diff.sqrMagnitude < AvoidDist * AvoidDist)
			{
				float overLapDist = AvoidDist - diff.magnitude;
				// Each side moves 51% of the overlap, so they end just past AvoidDist: at distance
				// 3 with AvoidDist 5, each moves 1.02.
				var offset = (diff.normalized * overLapDist) * 0.51f;
				pos += offset;
				monster.Pos -= offset;
			}
		}

		var castOrigin = pos;
		castOrigin.y = 0;
		if (Physics.SphereCastNonAlloc(castOrigin, sphereCastSize, dir, hitBuffer, raycastDist, ObstacleMask) > 0)
		{
			// Turn
			var normal = hitBuffer[0].normal;
			// Crossing the hit normal with up gives a direction along the obstacle's surface. The
			// first time, the sign that best matches the current heading is chosen.
			normal = Vector3.Cross(normal, Vector3.up);
			if (commitedAvoid == 0)
			{
				if (Vector3.Dot(normal, dir) > Vector3.Dot(-normal, dir))
				{
					commitedAvoid = 1;
				}
				else
				{
					commitedAvoid = -1;
				}
			}
			dir = normal * commitedAvoid;
			dir.Normalize();

			if (Physics.RaycastNonAlloc(castOrigin, dir, hitBuffer, raycastDist, ObstacleMask) > 0)
			{

				Debug.DrawRay(castOrigin, Vector3.up * 12, Color.green);
				Dive();
			}
			return true;
		}

		return false;
	}

	void UpdateSegments ()
	{
		float scale = wormScale;
		var posOffset = Vector3.down * 0.25f;

		body.rotation = Quaternion.LookRotation((body.position - bodyParts[1].position));

		for (int i = 1; i < bodyParts.Count; i++)
		{
			var leader = bodyParts[i - 1];
			var follower = bodyParts[i];
			// Each follower is pulled to exactly SegmentLen*scale from its leader. The downward
			// bias of 0.25*i/Count makes later parts sag lower, about 0.11 at part 5 of 11.
			var posDiff = (leader.position - follower.position) + posOffset * i / bodyParts.Count;
			float posDiffMagnitude = posDiff.magnitude;
			posDiff.Normalize();
			posDiff *= posDiffMagnitude - SegmentLen * scale;
			SetBodyPos(follower, follower.position + posDiff);

			// A near-zero move has no direction to face, so the rotation is left as it is.
			if (posDiff.sqrMagnitude > 0.0001f)
			{
				follower.rotation = Quaternion.LookRotation(posDiff);
			}

			scale -= 0.05f;
		}
	}

	public override bool Relocate (Vector3 overridePos, bool useOverridePos)
	{
		if (body == null)
		{
			Start();
		}

		float angleRand = Random.Range(LocationAngleOffset.x, LocationAngleOffset.y);
		if (Random.value > 0.5f)
		{
			angleRand = -angleRand;
		}

		// The spawn point is OutOfViewDist from the target, 40 to 80 degrees to either side of its
		// flat forward with the defaults. Outside SpawnRadius, it is mirrored through the target
		// along the point's direction from the origin.
		var spawnDir = targetTrans.forward;
		spawnDir.y = 0;
		spawnDir.Normalize();
		spawnDir = Quaternion.AngleAxis(angleRand, Vector3.up) * spawnDir;

		var spawnPosition = targetTrans.position + spawnDir * OutOfViewDist;
		spawnPosition.y = 0;

		if (spawnPosition.magnitude > SpawnRadius)
		{
			spawnPosition = targetTrans.position - spawnPosition.normalized * OutOfViewDist;
			spawnPosition.y = 0;
		}
		if (useOverridePos)
		{
			spawnPosition = overridePos;
		}

		if (IsLocationIntersectingWithObstacle(spawnPosition, 10))
		{
			// A blocked spawn point pushes the timer past StuckTimeLimit, so the next Update tries
			// Relocate again.
			stuckOrDivingTime = StuckTimeLimit + 1;
			return false;
		}

		transform.position = spawnPosition;

		lastMoveDir = (targetTrans.position - spawnPosition).normalized;

		age = 0;
		stuckOrDivingTime = 0;

		attacksSinceDive = 0;
		commitedAvoid = 0;
		ResetCurrentTargetPlayerDist();

		currentSpeed = Speed;

		UpdateSegments();

		return true;
	}

	public override void StandDown ()
	{
		base.StandDown();
		var cols = GetComponentsInChildren<Collider>();
		foreach (var col in cols)
		{
			col.enabled = false;
		}

		foreach (var r in bodyParts)
		{
			r.GetComponent<Collider>().enabled = false;
		}
	}

	public override void Dive ()
	{
		// Putting the timer just above half the limit starts the dive. It lasts until the timer
		// passes StuckTimeLimit and Update relocates the worm.
		stuckOrDivingTime = StuckTimeLimit * 0.5f + 0.001f;
		currentSpeed *= 0.5f;
	}

}
