/*
 * Loads the player's SavedData from a JSON string in PlayerPrefs on Awake and writes it back on
 * level completion, on quit, on pause and every five seconds while Dirty is set. The key is "json"
 * followed by DataFormatVersion, so data saved under another version number is not read. On
 * LevelComplete it attaches the prior and new results to the event before storing the score as the
 * level time.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class Persistent : MonoBehaviour, IMeventListener<Mevent>
{
    public SavedData SavedData { get; private set; }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.LevelComplete)
        {
            var scoreMan = Dependencies.Get<ScoreManager>();
            var levelMap = Dependencies.Get<LevelMap>();
            
            var lResult = this.SavedData.GetResult(levelMap.CurrentLevel);
            if (lResult != null)
            {
                // Cloned because SaveResult below changes the stored object in place.
                mevent.PriorLevelResult = lResult.Clone();
            }

            mevent.NewLevelResult = new LevelResult()
            {
                Id = levelMap.CurrentLevel,
                Time = scoreMan.Score,
            };

            this.SavedData.SaveResult(levelMap.CurrentLevel, scoreMan.Score);
            Save();
        }
    }

    public int LevelCompleteCount
    {
        get
        {
            return SavedData.LevelResults.Count;
        }
    }

    void Awake()
    {
        Dependencies.Set(this);

        SavedData = new SavedData();

        string json = PlayerPrefs.GetString("json" + SavedData.DataFormatVersion);

        if (!string.IsNullOrEmpty(json))
        {
            Debug.Log(json, this);
            var sData = JsonMapper.ToObject<SavedData>(json);

            // Fix
            foreach (var kp in sData.LevelResults)
            {
                kp.Value.Id = kp.Key;
            }

            if (sData != null)
            {
                SavedData = sData;
                return;
            }
        }
    }

    IEnumerator Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        // Runs until the object is destroyed.
        while (gameObject)
        {
            if (Dirty)
            {
                Save();
            }

            yield return new WaitForSeconds(5);
        }
    }

    /// <summary>
    /// Others can only raise this flag; the save loop reads it.
    /// </summary>
    public bool Dirty
    {
        private get;
        set;
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void Save()
    {
        Debug.Log("Saving Persistent");

        PlayerPrefs.SetString("json" + SavedData.DataFormatVersion, JsonMapper.ToJson(SavedData));
        PlayerPrefs.Save();
        Dirty = false;
    }

    /// <summary>
    /// Returns a fixed count per vehicle type, or -1 for any type not listed.
    /// </summary>
    public int LevelsRequiredForVehicle(VehicleType type)
    {
        switch (type)
        {
            case VehicleType.TharsisCar:
                return 0;
            case VehicleType.SpeedCar:
                return 6;
            case VehicleType.PickupCar:
                return 13;
            case VehicleType.Forklift:
                return 20;
        }

        return -1;
    }

    public void ClearSavedData()
    {
        // Deletes every PlayerPrefs key, not only this save, then writes fresh defaults.
        PlayerPrefs.DeleteAll();
        SavedData = new SavedData();
        Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Save();
        }
    }
}
