/*
 * Arms a pickup area and shows its linked objects once PickupManager reports no pickups left. The
 * first Player to enter afterwards starts a coroutine that stops recording and scoring and halts
 * the car. The drop ship then lifts the car, after which LevelComplete is dispatched.
 */
using System.Collections;
using fenladex;
using UnityEngine;

public class PickupZone : MonoBehaviour
{
    public GameObject[] PickupEnabledObjects;
    
    private bool enablePickup;

    private void Awake()
    {
        Dependencies.Set<PickupZone>(this);
    }

    private void Start()
    {
        PickupManager pickupMan = Dependencies.Get<PickupManager>();

        foreach (GameObject go in PickupEnabledObjects) {
            go.SetActive(false);
        }
        
        pickupMan.OnPickupsUpdate += count => {
            if (count == 0) {
                
                enablePickup = true;
                foreach (GameObject go in PickupEnabledObjects) {
                    go.SetActive(true);
                }
            }
        };
    }

    private IEnumerator PickupPlayer()
    {
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PickupZoneActivated));
        
        Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.LevelComplete, 0.5f);

        Dependencies.Get<ScoreManager>().enabled = false;
        Player player = Dependencies.Get<Player>();

        player.GetComponent<CarUserControl>().enabled = false;
        player.GetComponent<AntiStuck>().SteerDirection = 0;
        
        CarController controller = player.GetComponent<CarController>();
        controller.Move(0, 0, 1);

        yield return new WaitForSeconds(0.2f);

        Rigidbody body = player.GetComponent<Rigidbody>();
        Vector3 vel = body.velocity;
        // Only horizontal velocity is cleared, leaving the vertical part to gravity, once the
        // controller inputs set above have had 0.2 seconds.
        vel.x = vel.z = 0;
        body.velocity = vel;
        
        yield return new WaitForSeconds(0.5f);
        
        DropShip dropShip = Dependencies.Get<DropShip>();
        Promises.Promise promise = dropShip.PickupPlayer();

        // Blocks until the drop ship's exit climb has finished and resolved the promise.
        yield return new WaitUntil(()=>promise.IsResolved);

        Debug.Log("Pickup complete");
        yield return new WaitForSeconds(1);
        
        // LevelComplete comes after ScoreManager was disabled, so the score PathRecorder stores is
        // the time up to the pickup.
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.LevelComplete));
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player"))
            return;

        if (!enablePickup)
            return;

        // Cleared before the coroutine starts, so further trigger entries cannot start a second
        // pickup.
        enablePickup = false;

        StartCoroutine(PickupPlayer());
    }
}
