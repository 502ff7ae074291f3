/*
 * Rechargeable button that drops a decoy, hidden while LevelCompleteCount is below the decoy
 * unlock level. Its charge is the elapsed share of the decoy recharge time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DecoyButton : RechargeableButton 
{
    protected override void Start()
    {
        if(Dependencies.Get<Persistent>().LevelCompleteCount < Dependencies.Get<LevelMap>().DecoyUnlockAtLevel)
        {
            gameObject.SetActive(false);
            return;
        }

        base.Start();

        GetComponent<Button>().onClick.AddListener(() => 
        {
            player.DropDecoy();
        });
    }

    void Update()
    {
        Charge = 1 - (player.TimeLeftUntilDecoyRecharged / player.DecoyRechargeTime);
    }
}
