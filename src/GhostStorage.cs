/*
 * Keeps up to three recorded paths per level as JSON files in the persistent data folder. GetPaths
 * loads the paths for a level and caches them. SavePath uses that cache to decide whether a new
 * path is fast enough to replace the slowest one, so GetPaths must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;

public class GhostStorage
{
    private const int maxPaths = 3;

    private const bool savePathsToServer = false;

    private const string prefix = "level_";

    private static List<RecordedPath> latestsPaths;

    public static List<RecordedPath> GetPaths(string levelId)
    {
        var files = Directory.GetFiles(Application.persistentDataPath);
        var localPaths = new List<RecordedPath>();

        // The trailing dot keeps level 3 from matching the files of level 30.
        string pattern = prefix + levelId + ".";

        foreach (var path in files)
        {
            string fileName = path.Substring(path.LastIndexOf(Path.DirectorySeparatorChar) + 1);

            if (fileName.StartsWith(pattern))
            {
                var jsonString = File.ReadAllText(path);
                var recordedPath = JsonMapper.ToObject<RecordedPath>(jsonString);
                recordedPath.FileName = path;

                localPaths.Add(recordedPath);
            }
        }

        latestsPaths = localPaths;

        return localPaths;
    }

    private static long UnixTimeNow()
    {
        var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
        return (long)timeSpan.TotalSeconds;
    }

    public static void SavePath(RecordedPath newPath, string levelId, bool yesImCallingThisAfterGetPathsForThisLevel)
    {
        float startTime = Time.realtimeSinceStartup;
            
        // With stored times of 40, 52 and 47, a new time of 45 deletes the 52 file and is saved,
        // while a new time of 55 is dropped; if no stored time is above 0, nothing is saved.
        if(latestsPaths.Count >= maxPaths)
        {
            float greatestTime = 0;
            RecordedPath greatestTimePath = null;

            for (int i = 0; i < latestsPaths.Count; ++i)
            {
                var path = latestsPaths[i];

                if (path.time > greatestTime)
                {
                    greatestTime = path.time;
                    greatestTimePath = path;
                }
            }

            if (greatestTime > newPath.time && greatestTimePath != null)
            {
                File.Delete(greatestTimePath.FileName);
            }
            else
            {
                Debug.Log("Not saving path, all existing are better");
                return;
            }
        }

        // Files are named after the current Unix seconds in hex; for example, 4096 becomes 1000,
        // giving level_<id>.1000.json.
        string id = UnixTimeNow().ToString("X");
        string filePath = Application.persistentDataPath + Path.DirectorySeparatorChar + prefix + levelId + "." + id + ".json";

        string jsonString = JsonMapper.ToJson(newPath);
        File.WriteAllText(filePath, jsonString);
            
        Debug.Log("Saved path, time: " + (Time.realtimeSinceStartup - startTime));
    }
}
