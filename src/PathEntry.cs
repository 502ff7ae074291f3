/*
 * Packs one path sample into eight integers and unpacks it again: position and rotation components
 * multiplied by ten, then the delta time in milliseconds. Entries sit back to back in one flat
 * list, so index must be a multiple of StepSize.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathEntry 
{
    public const int StepSize = 8;

	public Vector3 Pos;
    public Quaternion Rotation;
    public float DeltaTime;

    public static PathEntry GetEntry(List<int> data, int index)
    {
        var entry = new PathEntry();
        
        entry.Pos = ToVec3(data, index);
        entry.Rotation = ToQuat(data, index + 3);
        entry.DeltaTime = data[index + 7] / 1000.0f;

        return entry;
    }

    public static void AddEntry(List<int> data, PathEntry entry)
    {
        // Scaling by ten keeps one decimal: x 12.34 is stored as 123 and read back as 12.3, and a
        // rotation component of 0.707 comes back as 0.7.
        data.Add(Mathf.RoundToInt(entry.Pos.x * 10));
        data.Add(Mathf.RoundToInt(entry.Pos.y * 10));
        data.Add(Mathf.RoundToInt(entry.Pos.z * 10));

        data.Add(Mathf.RoundToInt(entry.Rotation.x * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.y * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.z * 10));
        data.Add(Mathf.RoundToInt(entry.Rotation.w * 10));

        data.Add(Mathf.RoundToInt(entry.DeltaTime * 1000));
    }

    private static Quaternion ToQuat(List<int> data, int i)
    {
        return new Quaternion()
        {
            x = data[i] / 10.0f,
            y = data[i + 1] / 10.0f,
            z = data[i + 2] / 10.0f,
            w = data[i + 3] / 10.0f,
        };
    }

    public static Vector3 ToVec3(List<int> data, int i)
    {
        return new Vector3()
        {
            x = data[i] / 10.0f,
            y = data[i + 1] / 10.0f,
            z = data[i + 2] / 10.0f,
        };
    }
}
