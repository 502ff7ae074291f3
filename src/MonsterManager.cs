/*
 * Spawns monsters from a configured queue. An entry fires once enough time has passed after the
 * player is delivered, or once an exact number of pickups has been collected. Every spawned
 * monster receives this manager's own list, which monster code fills; the worm adds itself. Events
 * switch spawning off: pickup-zone activation makes monsters stand down, and player death makes
 * them dive. The revive pair parks and relocates monsters, then keeps them slow for four seconds
 * before restoring full speed and re-enabling spawning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterManager : MonoBehaviour, IMeventListener<Mevent>
{
    [System.Serializable]
    public class SpawnData
    {
        [Space]
        public GameObject MonsterPrefab;

        [Space]
        public bool Enabled = true;
        /// <summary>
        /// Spawns once the accumulated time passes this many seconds. A negative value disables the
        /// time trigger.
        /// </summary>
        public float SpawnDelay = 1f;
        /// <summary>
        /// -1 disables the pickup trigger. Otherwise the entry spawns when exactly this many
        /// pickups have been collected.
        /// </summary>
        public int SpawnPickupDelay = -1;
        [Space]
        public bool OverrideSpawnPos;
        public Vector3 SpawnPos;
    }

    public SpawnData[] SpawnQueue;

    public bool EnableSpawning = true;
    public float MonsterSpawnRadius = 350f;

    [Header("Diff muls")]
    public float MonsterDifficultyMul = 1f;
    public int OverrideAttacksBeforeDive = -1;

    private float time;
    private List<BaseMonster> monsters;

    /// <summary>
    /// Throttles the spawn-queue scan in Update to once every half second.
    /// </summary>
    private float timeUntilNextUpdate = 0.5f;

    private bool playerDelivered = false;

    public List<BaseMonster> Monsters
    {
        get
        {
            return monsters;
        }
    }

    private void Awake()
    {
        Dependencies.Set<MonsterManager>(this);
    }

    private void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    private void Start()
    {
        time = 0;
        monsters = new List<BaseMonster>();

        var pickupMan = Dependencies.Get<PickupManager>();
        pickupMan.OnPickupsUpdate += (int pickupsLeft) =>
        {
            if (!EnableSpawning)
            {
                return;
            }

            // Example: TotalPickupCount 10 with 7 left gives 3 collected, which fires enabled
            // entries whose SpawnPickupDelay is 3.
            int pickupsCollected = pickupMan.TotalPickupCount - pickupsLeft;
            for (int i = 0; i < SpawnQueue.Length; ++i)
            {
                SpawnData spw = SpawnQueue[i];
                if (spw.Enabled && spw.SpawnPickupDelay > -1 && spw.SpawnPickupDelay == pickupsCollected)
                {
                    TriggerSpawn(spw);
                }
            }
        };

        MeventDispatcher<Mevent>.Instance.AddListener(this);
        playerDelivered = false;
    }

    void TriggerSpawn(SpawnData spw)
    {
        GameObject monsterObj = Instantiate(spw.MonsterPrefab);
        monsterObj.transform.SetParent(transform, false);

        // If Relocate is blocked by an obstacle, the monster stays at this parked position. The
        // worm then retries relocation every frame.
        monsterObj.transform.position = new Vector3(0f, -500f, 0f);

        BaseMonster monster = monsterObj.GetComponent<BaseMonster>();
        monster.SpawnRadius = MonsterSpawnRadius;
        // Hands over the same list instance, so a monster that adds itself is reached by the
        // target, revive and event loops here.
        monster.Monsters = monsters;

        monster.Relocate(spw.SpawnPos, spw.OverrideSpawnPos);

        if (monster is Worm1 worm1)
        {
            if (OverrideAttacksBeforeDive > 0)
            {
                worm1.AttacksBeforeDive = OverrideAttacksBeforeDive;
            }
        }

        // Disabling the entry means each SpawnData fires at most once, whichever trigger reaches
        // it first.
        spw.Enabled = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!playerDelivered)
        {
            return;
        }

        if (!EnableSpawning)
        {
            return;
        }

        // time only advances while the player is delivered and spawning is enabled, so spawn
        // delays pause while spawning is off.
        time += Time.deltaTime;

        timeUntilNextUpdate -= Time.deltaTime;

        if (timeUntilNextUpdate > 0)
        {
            return;
        }

        timeUntilNextUpdate = 0.5f;

        for (int i = 0; i < SpawnQueue.Length; ++i)
        {
            SpawnData spw = SpawnQueue[i];
            // Example: SpawnDelay 1 fires on the first half-second check after time passes 1, so
            // the spawn can come up to about 0.5 s late.
            if (spw.Enabled && time > spw.SpawnDelay && spw.SpawnDelay >= 0f)
            {
                TriggerSpawn(spw);
            }
        }
    }

    public void SetNewTarget(Transform target)
    {
        for (int i = 0; i < monsters.Count; ++i)
        {
            monsters[i].SetNewTarget(target);
        }
    }

    public void ResetTarget()
    {
        for (int i = 0; i < monsters.Count; ++i)
        {
            monsters[i].ResetTarget();
        }
    }

    public void PlayerRevivePre()
    {
        ResetTarget();

        for (int i = 0; i < monsters.Count; ++i)
        {
            BaseMonster mons = monsters[i];

            // Parks the monster first, as the spawn path does, so a failed Relocate leaves it at
            // the parked position.
            mons.transform.position = new Vector3(0f, -500f, 0f);
            mons.Relocate(Vector3.zero, false);
            // Frozen until PlayerRevivePost starts ramping speed back up.
            mons.MoveSpeedMul = 0f;
        }
    }

    public void PlayerRevivePost()
    {
        StartCoroutine(PlayerReviveDo());
    }

    private IEnumerator PlayerReviveDo()
    {
        for (int i = 0; i < monsters.Count; ++i)
        {
            BaseMonster mons = monsters[i];
            mons.MoveSpeedMul = 0.2f; // slowish
        }

        yield return new WaitForSeconds(4f);

        for (int i = 0; i < monsters.Count; ++i)
        {
            BaseMonster mons = monsters[i];
            mons.MoveSpeedMul = 1f;
        }

        // Spawning was turned off by the PlayerKilled event and resumes only after the four-second
        // slow phase.
        EnableSpawning = true;
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.PlayerDelivered)
        {
            playerDelivered = true;
        }
        else if (mevent.Type == Mevent.MeventType.PickupZoneActivated)
        {
            // Stops both spawn triggers and the timer from advancing.
            EnableSpawning = false;
            for (int i = 0; i < monsters.Count; ++i)
            {
                monsters[i].StandDown();
            }
        }
        else if (mevent.Type == Mevent.MeventType.PlayerKilled)
        {
            EnableSpawning = false;
            for (int i = 0; i < monsters.Count; ++i)
            {
                monsters[i].Dive();
            }
        }
    }
}
