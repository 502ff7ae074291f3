/*
 * Counts down the child pickups as they are collected. Start gathers them, subscribes to each
 * one's OnCollected and reports the starting count. Each collection then reports the remaining
 * count and dispatches AllPickupsCollected when it reaches zero.
 */
using UnityEngine;
using System;

public class PickupManager : MonoBehaviour
{
	public event Action<int> OnPickupsUpdate;

	public Pickup[] Pickups { get; private set; }

	public int TotalPickupCount { get { return Pickups.Length; } }
	public int PickupsLeft { get; private set; }

	[InspectorButton("PositionY")]
	public bool Resposition;

	void Awake()
	{
		Dependencies.Set(this);
	}

	void Start()
	{
		Pickups = GetComponentsInChildren<Pickup>();
		PickupsLeft = TotalPickupCount;

		foreach (var p in Pickups)
		{
			p.OnCollected += OnPickupCollected;
		}

		// Only listeners added before this Start runs receive the starting count.
		if (OnPickupsUpdate != null)
		{
			OnPickupsUpdate(PickupsLeft);
		}

	}

	void OnPickupCollected(Pickup obj)
	{
		PickupsLeft--;

		if (OnPickupsUpdate != null)
		{
			OnPickupsUpdate(PickupsLeft);
		}

		if (PickupsLeft == 0)
		{
			MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.AllPickupsCollected));
		}
	}



	void PositionY()
	{
	}

}
