/*
 * Handles a collectable whose tapes fly into the player. The first contact with a Player-tagged
 * collider raises OnCollected, shrinks the glow ring, stops the rotator and plays a sound. Update
 * then pulls the tapes to the collector one by one and destroys the pickup once all are hidden.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Pickup : MonoBehaviour
{
	public GameObject GlowRing;

	public Transform[] Tapes;
	public fenladex.animation.Rotator TapeRotator;

	const float marg = 1.9f;
	public float MoveSpeed = 50;
	public float TimeBetweenTapes = 0.1f;
	private float timeSinceCollect;

	public event Action<Pickup> OnCollected;

	private bool collected;
	private Transform collector;

	void Start()
	{
		collected = false;
	}

	void OnTriggerEnter(Collider other)
	{
		if (collected)
		{
			return;
		}

		if (!other.CompareTag("Player"))
		{
			return;
		}

		if (OnCollected != null)
		{
			OnCollected(this);
		}

		GlowRing.transform.DOScale(Vector3.zero, 0.5f);

		TapeRotator.enabled = false;
		collector = other.transform;
		collected = true;

		Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.PickupCollect);
	}


	void Update()
	{
		if (!collected)
		{
			return;
		}

		timeSinceCollect += Time.deltaTime;

		int finishes = 0;

		for (int i = 0; i < Tapes.Length; i++)
		{
			// Tape i starts moving only i*TimeBetweenTapes seconds after collection, so tape 3
			// waits 0.3 s with the default.
			if (timeSinceCollect < i * TimeBetweenTapes)
			{
				continue;
			}

			var diff = collector.position - Tapes[i].position;
			// A tape within marg of the collector counts as arrived, and so does one that is
			// already inactive, so finished tapes keep adding to finishes every frame.
			if (!Tapes[i].gameObject.activeSelf || diff.magnitude <= marg)
			{
				Tapes[i].gameObject.SetActive(false);
				finishes++;
				continue;
			}

			// The step is capped at marg, so a tape farther away than marg cannot pass through the
			// collector in one frame.
			diff = diff.normalized * Mathf.Clamp(MoveSpeed * Time.deltaTime, 0, marg);
			Tapes[i].position += diff;
		}

		if (finishes == Tapes.Length)
		{
			Destroy(gameObject);
		}

	}

}
