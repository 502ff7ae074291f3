/*
 * Registers itself as a dependency and tracks the current level by scene name, loading levels
 * through SceneLoader by name or by index into the serialized levelNames list.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelMap : MonoBehaviour
{
    public int BoostUnlockAtLevel = 2;
    public int DecoyUnlockAtLevel = 3;

    [fenladex.ReadOnly]
    [SerializeField]
    List<string> levelNames = new List<string>();

    public List<string> LevelNames
    {
        get { return levelNames; }
    }

    void Awake()
    {
        Dependencies.Set(this);

        CurrentLevel = SceneManager.GetActiveScene().name;
    }

    public int LevelCount
    {
        get { return levelNames.Count; }
    }

    public string GetLevelName(int index)
    {
        return levelNames[index];
    }

    public void LoadLevelByIndex(int index)
    {
        string name = GetLevelName(index);
        LoadLevel(name);
    }

    public void LoadLevel(string levelName)
    {
        Dependencies.Get<SceneLoader>().LoadScene(levelName, true);
        // Set as soon as the load is requested.
        CurrentLevel = levelName;
    }

    public int CurrentLevelIndex
    {
        // Returns -1 when the current scene is not in the list.
        get { return LevelNames.IndexOf(CurrentLevel); }
    }

    public string CurrentLevel { get; private set; }
}
