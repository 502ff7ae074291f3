/*
 * Serializable save state written as JSON by Persistent: options, settings, best level times,
 * purchased products and achievement data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SavedData
{
    /// <summary>
    /// Also suffixes the PlayerPrefs key, so changing it starts from empty data.
    /// </summary>
    [NonSerialized]
    public const int DataFormatVersion = 4;

    public SocialStatusType SocialStatus;

    public VehicleType SelectedVehicle;

    public int PersistentAdShownCount;

    public bool SfxEnabled = true;
    public bool MusicEnabled = true;

    public GameSettings Settings = new GameSettings();

    public Dictionary<string, LevelResult> LevelResults = new Dictionary<string, LevelResult>();

    public List<string> IAPProducts = new List<string>();

    public List<Achievements.AchievementData> AchievementData = new List<Achievements.AchievementData>();

    /// <summary>
    /// Keeps the lowest time; a new entry starts at float.MaxValue, so its first finite time is
    /// stored. E.g. with 50 stored, a time of 45 returns true and stores 45, while 60 returns
    /// false.
    /// </summary>
    public bool SaveResult(string levelId, float time)
    {
        if (!LevelResults.ContainsKey(levelId))
        {
            LevelResults[levelId] = new LevelResult();
        }
        var lResult = LevelResults[levelId];
        lResult.Id = levelId;
        if (time < lResult.Time)
        {
            lResult.Time = time;
            return true;
        }

        return false;
    }

    public LevelResult GetResult(string levelId)
    {
        // Null when the level has no result.
        LevelResult lResult = null;
        LevelResults.TryGetValue(levelId, out lResult);

        return lResult;
    }

    public void AddIAPProduct(ProductId id)
    {
        if (!HasProduct(id))
        {
            // Products are kept by enum name, without duplicates.
            IAPProducts.Add(id.ToString());
        }
    }

    public bool HasProduct(ProductId id)
    {
        return IAPProducts.Contains(id.ToString());
    }

    public enum SocialStatusType
    {
        Unknown,
        Fail,
        Success,
    }
}
