/*
 * Replays a RecordedPath by interpolating position and rotation between consecutive stored
 * entries, using each entry's delta time to rebuild when that entry was reached. It disables
 * itself on paths with fewer than two entries and once playback reaches the last entry.
 */
using UnityEngine;

public class Ghost : MonoBehaviour
{
    public RecordedPath Path { get; set; }
    
    private int pathIndex;

    private float time;

    private PathEntry nextEntry;
    private PathEntry lastEntry;

    private float lastTime;
    private float nextTime;

    private Transform trans;   

    void Start()
    {
        pathIndex = 0;

        if (Path.pathData.Count < 2 * PathEntry.StepSize) {
            enabled = false;
            return;
        }

        trans = transform;
        
        lastEntry = PathEntry.GetEntry(Path.pathData, pathIndex);
        pathIndex += PathEntry.StepSize;
        nextEntry = PathEntry.GetEntry(Path.pathData, pathIndex);

        // lastTime and nextTime are running totals. First deltas of 0.5 and 0.3 give 0.5 and 0.8,
        // so at time 0.65 t is 0.5; before 0.5, InverseLerp clamps t to 0 and the ghost waits at
        // the first entry.
        lastTime = lastEntry.DeltaTime;
        nextTime = lastTime + nextEntry.DeltaTime;

        trans.position = lastEntry.Pos;
        trans.rotation = lastEntry.Rotation;

        time = 0;
    }

    private void Update()
    {
        time += Time.deltaTime;
        float t = Mathf.InverseLerp(lastTime, nextTime, time);

        trans.position = Vector3.Lerp(lastEntry.Pos, nextEntry.Pos, t);
        trans.rotation = Quaternion.Lerp(lastEntry.Rotation, nextEntry.Rotation, t);

        if (t >= 1) {
            if (pathIndex + PathEntry.StepSize < Path.pathData.Count) {
                pathIndex += PathEntry.StepSize;
                lastEntry = nextEntry;
                nextEntry = PathEntry.GetEntry(Path.pathData, pathIndex);
        
                lastTime += lastEntry.DeltaTime;
                nextTime = lastTime + nextEntry.DeltaTime;
            } else {
                enabled = false;
            }
        }
    }
}
