/*
 * Sets up a level. Awake spawns the vehicle chosen in the saved data and registers this component,
 * and Start logs the level screen and subscribes to game events. Those events turn score timing
 * off on completion and back on after a revive, and count deaths for the level.
 */
using UnityEngine;

public class Game : MonoBehaviour, IMeventListener<Mevent>
{
    [Space]
    public GameObject DropShipPrefab;

    public GameObject DropArmPrefab;

    /// <summary>
    /// These bools are tied by name to LevelCompleteDebug and LevelFailDebug, the test hooks below.
    /// </summary>
    [Space]
    [InspectorButton("LevelCompleteDebug")]
    public bool LevelComplete;

    [InspectorButton("LevelFailDebug")]
    public bool LevelFail;

    private ScoreManager scoreMan;

    public int DeathsThisLevel { get; private set; }
    
    private void Awake()
    {
        VehicleMap vehicleMap = GetComponent<VehicleMap>();
        
        VehicleType vehicle = Dependencies.Get<Persistent>().SavedData.SelectedVehicle;
        GameObject go = Instantiate(vehicleMap.Get(vehicle));
        go.transform.position = new Vector3(0, 1000, 0);
        
        // Registered in Awake so that PlayerSpawn.Start can read DropShipPrefab through
        // Dependencies.
        Dependencies.Set<Game>(this);
    }
    
    private void Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        scoreMan = Dependencies.Get<ScoreManager>();
        
        int index = Dependencies.Get<LevelMap>().CurrentLevelIndex;
        
        Dependencies.Get<TrackingWrapper>()
            .LogScreen(ScreenId.Level, index);

        DeathsThisLevel = 0;
    }

    private void LevelCompleteDebug()
    {
        // Sends the same event PickupZone sends after a pickup, skipping the flight.
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.LevelComplete));
    }
    
    private void LevelFailDebug()
    {
        Dependencies.Get<Player>().Hurt(200);
    }

    private void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.LevelComplete)
        {
            scoreMan.enabled = false;
        }
        else if (mevent.Type == Mevent.MeventType.PlayerKilled) {
            DeathsThisLevel++;
        }
        else if (mevent.Type == Mevent.MeventType.PlayerRevived) {
            scoreMan.enabled = true;
        }
    }
}
