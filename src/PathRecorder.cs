/*
 * Records the player's drive as PathEntry samples between PlayerDelivered and PickupZoneActivated.
 * On LevelComplete it builds a RecordedPath with the score as its time, and on PreLevelLoad it
 * hands that path to GhostStorage. The sample list is static, so every recorder shares and clears
 * the same buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathRecorder : MonoBehaviour, IMeventListener<Mevent>
{
    public bool DrawDebug;
    
    public float SampleInterval = 0.1f;

    [Space]
    public float SampleThresholdPosition = 2;

    private Transform trans;
    
    private float timeUntilNext;
    
    const int MaxSamples = 5000;
    private float gameTime;

    private PathEntry lastEntry;

    /// <summary>
    /// Sized for MaxSamples entries, so adding never reallocates; RecordedPath.pathData later
    /// points at this same list.
    /// </summary>
    private static List<int> data = new List<int>(MaxSamples * PathEntry.StepSize + 10);

    private float lastEntryTime;
    private RecordedPath recordedPath;
    
    private bool record;

    void Start()
    {
        bool enableGhosts = Dependencies.Get<Persistent>().SavedData.Settings.EnableGhosts;
        if (!enableGhosts)
        {
            enabled = false;
            return;
        }
        
        trans = transform;
        timeUntilNext = 0;
        gameTime = 0;
        lastEntryTime = 0;
        
        data.Clear();
        lastEntry = new PathEntry();
        // A height of float.MaxValue makes the first sample's distance far larger than any
        // threshold, so that sample is always written.
        lastEntry.Pos = new Vector3(0, float.MaxValue, 0);

        record = false;
        
        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }

    private void OnDestroy() 
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    private void Update()
    {
        // gameTime runs before recording starts and lastEntryTime is 0, so the first entry's delta
        // covers the wait since level start, which Ghost replays as a pause.
        gameTime += Time.deltaTime;
        timeUntilNext -= Time.deltaTime;

        if (!record)
            return;
        
        if (timeUntilNext < 0)
        {
            timeUntilNext = SampleInterval;

            Vector3 pos = trans.position;
            
            var diff = pos - lastEntry.Pos;
            var diffLength = diff.magnitude;

            // A sample is written only after the player has moved more than
            // SampleThresholdPosition. Its delta is the time since the last written sample, so
            // standing still for three seconds yields one entry with a delta of over three
            // seconds.
            if (diffLength > SampleThresholdPosition) {
                lastEntry.Pos = pos;
                lastEntry.Rotation = trans.rotation;
                lastEntry.DeltaTime = gameTime - lastEntryTime;

                lastEntryTime = gameTime;

                if (data.Count / PathEntry.StepSize < MaxSamples) {
                    PathEntry.AddEntry(data, lastEntry); 
                }
            }
        }
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.LevelComplete)
        {
            string uuid = "not_set";
            string levelId = Dependencies.Get<LevelMap>().CurrentLevel;
            
            recordedPath = new RecordedPath();
            
            recordedPath.creationDate = System.DateTime.UtcNow;
            recordedPath.countryCode = "-";
            recordedPath.userId = uuid;
            recordedPath.levelId = levelId;
            recordedPath.pathData = data;
            recordedPath.time = Dependencies.Get<ScoreManager>().Score;
        }
        else if (mevent.Type == Mevent.MeventType.PreLevelLoad)
        {
            if (recordedPath != null)
            {
                GhostStorage.SavePath(recordedPath, recordedPath.levelId, true);
            }
        }
        else if (mevent.Type == Mevent.MeventType.PlayerDelivered) {
            record = true;
        }
        else if (mevent.Type == Mevent.MeventType.PickupZoneActivated) {
            record = false;
        }
    }
}
