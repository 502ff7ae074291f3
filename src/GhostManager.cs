/*
 * When ghosts are enabled, spawns one ghost object per saved path for the current level and hands
 * that path to it.
 */
using UnityEngine;


public class GhostManager : MonoBehaviour
{
    public GameObject GhostPrefab;
    
    void Start()
    {
        if (!Dependencies.Get<Persistent>().SavedData.Settings.EnableGhosts)
        {
            enabled = false;
            return;
        }

        var paths = GhostStorage.GetPaths(Dependencies.Get<LevelMap>().CurrentLevel);
        foreach (var path in paths)
        {
            // This is the same two-entry minimum that Ghost checks, so no ghost is created that
            // would only disable itself.
            if (path.pathData.Count < 2 * PathEntry.StepSize)
                continue;

            var ghostObject = Instantiate(GhostPrefab);
            ghostObject.name = "Ghost " + path.creationDate;

            var ghost = ghostObject.GetComponent<Ghost>();
            
            ghost.Path = path;
        }
    }
}
