/*
 * Rechargeable button that triggers the player's boost and stays hidden until enough levels are
 * complete. Each frame it turns the player's remaining boost recharge time into a charge fraction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BoostButton : RechargeableButton
{
    protected override void Start()
    {
        int unlockLevel = Dependencies.Get<LevelMap>().BoostUnlockAtLevel;

        if(Dependencies.Get<Persistent>().LevelCompleteCount < unlockLevel)
        {
            gameObject.SetActive(false);
            return;
        }

        base.Start();

        GetComponent<Button>().onClick.AddListener(() => 
        {
            player.Boost();
        });
    }

    void Update()
    {
        // With 2 of 8 seconds left, this gives 0.75.
        Charge = 1 - (player.TimeLeftUntilBoostRecharged / player.BoostRechargeTime);
    }
}
