/*
 * Flies a carrier arm that delivers the player's vehicle and later lifts it away. Delivery runs as
 * a coroutine. It holds the cargo kinematic, snaps the chase camera below the spawn point with its
 * time scale frozen, and tweens a widened field of view back. Once game time runs normally, the
 * arm tweens to the spawn point. On arrival it releases the cargo, eases the camera in, dispatches
 * PlayerDelivered, flies off and deactivates. Pickup returns a promise that resolves after the arm
 * reaches the cargo, grabs it and flies to its exit point.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class DropArm : DropShip
{
	protected override IEnumerator DeliverPlayer()
	{
		carryCargo = true;

		gameObject.SetActive(true);
		Cargo.isKinematic = true;
		ChaseCamEnable = false; 

		Vector3 originCargoPos = SpawnPosRot.position;
		Vector3 originCargoPosRot = SpawnPosRot.eulerAngles;
		Vector3 originCargoForward = SpawnPosRot.forward;

		Camera cam = MainCameraTag.MainCamera;
		ChaseCamera chase = cam.GetComponent<ChaseCamera>();
		chase.SnapTo (originCargoPos - Vector3.up * 10f, SpawnPosRot.forward);
		chase.TimeScale = 0f;

		float originFOV = chase.MinFov;
		cam.fieldOfView = originFOV + 30f;

		Tweener cameraTween = DOTween.To(() => cam.fieldOfView, x => cam.fieldOfView = x, originFOV, 2f).SetEase (Ease.OutCubic);

		// The arm approaches at 25 degrees off the spawn's facing. For a spawn facing +Z that
		// direction is about (0.42, 0, 0.91), so the arm starts near spawn + (-31.7, 5, -68.0) and
		// leaves farther out along the same line.
		Vector3 approachDir = Quaternion.AngleAxis(25f, Vector3.up) * originCargoForward;
		Vector3 startPos = originCargoPos - approachDir * 75f;
		Vector3 exitPos = originCargoPos - approachDir * 100f;

		startPos += Vector3.up * 5f;
		exitPos += Vector3.up * 5f;

		transform.position = startPos;
		transform.localRotation = Quaternion.Euler(0f, originCargoPosRot.y, 0f);
		
		// A paused or slowed game holds the arm at its start. The coroutine ends right after the
		// tween is created, and the callbacks do the rest.
		yield return new WaitWhile(() => Time.timeScale < 1f);
		
		Tweener move1 = transform.DOMove( originCargoPos, AnimDurationIn ).SetEase(Ease.OutSine);
		move1.OnComplete(() => 
		{
			carryCargo = false;
			ChaseCamEnable = true;
			Cargo.isKinematic = false;
			// Chasing resumes gradually as the camera's time scale eases from 0 to 1 over one
			// second.
			DOTween.To(() => chase.TimeScale, x => chase.TimeScale = x, 1f, 1f).SetEase(Ease.InCubic);
			MeventDispatcher<Mevent>.Instance.DispatchMevent( new Mevent(Mevent.MeventType.PlayerDelivered) );

			Tweener move2 = transform.DOMove( exitPos, AnimDurationOut ).SetEase(Ease.InSine);
			move2.OnComplete(() => 
			{
				gameObject.SetActive(false);
			});
		});
	}

    public override Promises.Promise PickupPlayer()
    {
        Promises.Deferred def = new Promises.Deferred();
        ChaseCamEnable = false;
		
		gameObject.SetActive(true);

		Vector3 originCargoPos = Cargo.transform.position;
		Vector3 originCargoPosRot = Cargo.transform.eulerAngles;
		Vector3 originCargoForward = Cargo.transform.forward;

		originCargoForward = originCargoForward.normalized * 70f;
		// The start point and exitPos are the same spot, 70 units behind the cargo horizontally
		// and 20 up. For cargo at the origin facing +Z, that is (0, 20, -70).
		Vector3 startPos = originCargoPos + new Vector3(-originCargoForward.x, 20f, -originCargoForward.z);
		Vector3 exitPos = originCargoPos + new Vector3(-originCargoForward.x, 20f, -originCargoForward.z);

		transform.position = startPos;
		// The arm keeps a fixed 20 degree pitch and -20 roll, with yaw 30 degrees less than the
		// cargo's.
		transform.rotation = Quaternion.Euler( 20f, originCargoPosRot.y - 30f, -20f);
		
		Tweener move1 = transform.DOMove( originCargoPos, AnimDurationIn ).SetEase(Ease.OutSine);
		move1.OnComplete(() => 
		{
			carryCargo = true;
			Cargo.isKinematic = true;
			
			Tweener move2 = transform.DOMove( exitPos, AnimDurationOut ).SetEase(Ease.InSine);
			move2.OnComplete(() => 
			{
				// The promise resolves only after both tweens finish. Pickup never deactivates the
				// arm or restores ChaseCamEnable.
				def.Resolve();
			});
		});
		
        return def.Promise();
    }
}
