/*
 * Holds the player car's health, boost and decoy state, and drives the CarController's torque and
 * top speed from the boost every frame. Start fixes MaxHealth from Health, sets the wheel friction
 * and starts both cooldowns full. Update then runs the countdowns, the health recharge and the
 * death check. Hurt, Revive and the recharge report health through OnHealthUpdate, where the bool
 * is true only for damage. Death and revival are announced through the Mevent dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using fenladex;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Player : MonoBehaviour, IHurtable
{
	#region Inspector

	[Header("Health")]
	public bool UseHealthRecharge;

	/// <summary>
	/// The base hp the player has at the start of the game.
	/// </summary>
	public float Health = 100;

	/// <summary>
	/// The passive health recharge value.
	/// </summary>
	public float HealthRecharge = 10;

	/// <summary>
	/// How often the health is recharged.
	/// </summary>
	public float HealthRechargeInterval = 5;

	public GameObject DeathFxPrefab;

	[Header("Boost")]
	public float BaseTopSpeed = 100;
	public float BoostDropOffSpeed = 3f;
	public float BoostStrength = 5f;
	public float BoostRechargeTime = 10;

	[Header("Decoy")]
	public float DecoyRechargeTime = 10;
	public GameObject DecoyPrefab;

	[Space]
	public float WheelStiffness = 0.75f;

	#endregion

	public event System.Action<float, bool> OnHealthUpdate;

	/// <summary>
	/// Current hull integrity left.
	/// </summary>
	[Space, ReadOnly, SerializeField]
	float currentHealth;

	/// <summary>
	/// Boost during the current car frame. Used to modify the acceleration
	/// torque in the CarController.
	/// </summary>
	float boost;

	/// <summary>
	/// The rigidbody at the root of the car model.
	/// </summary>
	Rigidbody body;

	/// <summary>
	/// CarController of this Script.
	/// </summary>
	CarController car;

	/// <summary>
	/// Time since the health was last recharged.
	/// </summary>
	float timeSinceHealthRecharge;

	/// <summary>
	/// How many wheels are on the ground right now.
	/// </summary>
	public int WheelsGroundedCount { get; private set; }

	/// <summary>
	/// Children wheel effect scripts.
	/// </summary>
	WheelEffects[] wheels;

	void Awake()
	{
		Dependencies.Set(this);
	}

	public float MaxHealth { get; private set; }

	public float CurrentHealth
	{
		get { return currentHealth; }
	}

	IEnumerator Start()
	{
		car = GetComponent<CarController>();
		body = GetComponent<Rigidbody>();
		//invoke the defaults here
		currentHealth = Health;
		// MaxHealth is fixed here, so later edits to Health do not change what Revive or the
		// recharge restore to.
		MaxHealth = currentHealth;
		boost = 0f;
		// Both cooldowns start full, so neither boost nor decoy can be used until their recharge
		// time has passed.
		TimeLeftUntilBoostRecharged = BoostRechargeTime;
		TimeLeftUntilDecoyRecharged = DecoyRechargeTime;

		wheels = GetComponentsInChildren<WheelEffects>();
		WheelCollider[] wheelColls = GetComponentsInChildren<WheelCollider>();
		foreach (var wheelColl in wheelColls)
		{
			// WheelFrictionCurve is a struct, so each modified copy must be assigned back to the
			// collider.
			WheelFrictionCurve fric = wheelColl.forwardFriction;
			fric.stiffness = WheelStiffness;
			wheelColl.forwardFriction = fric;

			fric = wheelColl.sidewaysFriction;
			fric.stiffness = WheelStiffness;
			wheelColl.sidewaysFriction = fric;
		}

		// Waiting to the end of the first frame lets handlers subscribed in other scripts' Start
		// calls receive the initial health.
		yield return new WaitForEndOfFrame();

		if (OnHealthUpdate != null)
			OnHealthUpdate(currentHealth, false);
	}

	/// <summary>
	/// Time until the boost ist usable again. Includes boost duration.
	/// </summary>
	public float TimeLeftUntilBoostRecharged { get; private set; }

	/// <summary>
	/// Time until the decoy is usable again.
	/// </summary>
	public float TimeLeftUntilDecoyRecharged { get; private set; }

	/// <summary>
	/// Activates the acceleration boost.
	/// </summary>
	public void Boost()
	{
		// The countdown starts as the boost fires, so the boost decay takes place inside the
		// cooldown.
		if (TimeLeftUntilBoostRecharged <= 0)
		{
			boost = BoostStrength;
			TimeLeftUntilBoostRecharged = BoostRechargeTime;
			Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.BoostStart, 0.7f);
		}
	}

	/// <summary>
	/// Drops a decoy to attract the enemy ai
	/// </summary>
	public void DropDecoy()
	{
		if (TimeLeftUntilDecoyRecharged <= 0)
		{
			TimeLeftUntilDecoyRecharged = DecoyRechargeTime;
			GameObject go = GameObject.Instantiate(DecoyPrefab);
			// Spawns two units behind the car, no lower than y = 1, and is pushed backward at 10
			// units per second whatever its mass.
			var p = transform.position - transform.forward * 2;
			if (p.y < 1)
				p.y = 1;
			go.transform.position = p;
			go.GetComponent<Rigidbody>().AddForce(-transform.forward * 10, ForceMode.VelocityChange);

			Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.BoostStart, 0.5f);
			Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.DecoyStart, 0.5f);
		}
	}

	void Update()
	{
		// Health can go below zero through Hurt; death is handled here on the next frame.
		// Deactivating the object stops Update, so this runs once per death.
		if (currentHealth <= 0f)
		{
			MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerKilled));

			GameObject go = Instantiate(DeathFxPrefab);
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			go.GetComponent<PartExplosion>().InheritedVelocity = body.velocity * 0.5f;

			Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.Explosion);
			gameObject.SetActive(false);
		}
		else if (UseHealthRecharge)
		{
			timeSinceHealthRecharge += Time.deltaTime;
			// Example: with 95 of 100 health and a recharge of 10, health is clamped to 100. The
			// timer keeps running at full health.
			if (timeSinceHealthRecharge > HealthRechargeInterval)
			{
				currentHealth = Mathf.Clamp(currentHealth + HealthRecharge, 0f, MaxHealth);
				timeSinceHealthRecharge = 0;

				if (OnHealthUpdate != null)
					OnHealthUpdate(currentHealth, false);
			}
		}

		//calc wheels grounded count
		int count = 0;
		for (int i = 0; i < wheels.Length; i++)
		{
			if (wheels[i].IsGrounded)
				count++;
		}
		WheelsGroundedCount = count;

		//calc boost drop off
		if (boost > 0)
		{
			// Example: a strength of 5 decaying at 3 per second is gone after about 1.67 seconds.
			boost -= Time.deltaTime * BoostDropOffSpeed;
			boost = Mathf.Clamp(boost, 0, 100);
		}

		// At peak boost 5, torque is scaled by 6 and top speed rises from 100 to 175.
		car.TorqueMul = 1 + boost;
		car.Topspeed = BaseTopSpeed + boost * 15;

		// The timers keep going negative; only <= 0 is tested.
		TimeLeftUntilBoostRecharged -= Time.deltaTime;
		TimeLeftUntilDecoyRecharged -= Time.deltaTime;
	}

	/// <summary>
	/// Resets the player state.
	/// </summary>
	public void Revive()
	{
		// Cooldowns are left as they are; only health and boost are reset.
		currentHealth = MaxHealth;
		boost = 0f;

		if (OnHealthUpdate != null)
			OnHealthUpdate(currentHealth, false);

		MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerRevived));
	}

	/// <summary>
	/// Applies the position/forward directly to the transform.
	/// </summary>
	public void SetTransform(Vector3 position, Vector3 forward)
	{
		transform.position = position;
		transform.forward = forward;
		// Zeroing both velocities stops the car from keeping its momentum after being placed.
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
	}


	//interfaces 
	public float Hurt(float damage)
	{
		// Health is not clamped here. Zero or negative damage changes health without raising
		// OnHealthUpdate. Returns the remaining health.
		currentHealth -= damage;

		//update the HealthBar
		if (OnHealthUpdate != null && damage > 0)
			OnHealthUpdate(currentHealth, true);

		return currentHealth;
	}
}
