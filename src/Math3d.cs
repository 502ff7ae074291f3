/*
 * Estimates the linear acceleration of a point from the positions it is given once per fixed step.
 * Each sample count keeps its own history, so callers using different windows do not mix their
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Math3d
{
    static Dictionary<int, List<Vector3>> histories = new Dictionary<int, List<Vector3>>();

    public static void Init()
    {
        histories.Clear();
    }

    /// <summary>
    /// Acceleration in units per second squared over the last samples + 1 positions (at least 3):
    /// the change between the oldest and the newest step's velocity over the time between those
    /// steps. Returns false, with a zero vector, until that many positions have been given.
    /// </summary>
    public static bool LinearAcceleration(out Vector3 vector, Vector3 position, int samples = 2)
    {
        vector = Vector3.zero;
        int count = Mathf.Max(samples, 2) + 1;

        List<Vector3> history;
        if (!histories.TryGetValue(samples, out history))
        {
            history = new List<Vector3>();
            histories[samples] = history;
        }
        history.Add(position);
        if (history.Count > count)
        {
            history.RemoveAt(0);
        }
        if (history.Count < count)
        {
            return false;
        }

        float dt = Time.fixedDeltaTime;
        Vector3 firstVelocity = (history[1] - history[0]) / dt;
        Vector3 lastVelocity = (history[count - 1] - history[count - 2]) / dt;
        vector = (lastVelocity - firstVelocity) / ((count - 2) * dt);
        return true;
    }
}
