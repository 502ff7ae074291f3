/*
 * Connects achievements to Google Play Games through Unity's Social API. Start activates the
 * platform, maps game achievement names to platform ids, and signs in unless the last saved
 * attempt failed; the sign-in result is saved only when it changes. Progress is scaled to percent
 * and sent only while signed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class SocialWrapper : MonoBehaviour
{
    private Dictionary<string, string> playAchiIds;

    private void Awake()
    {
        Dependencies.Set(this);
    }

	// Use this for initialization
	void Start ()
	{
		SavedData savedData = Dependencies.Get<Persistent>().SavedData;

		GooglePlayGames.PlayGamesPlatform.Activate();

		// authenticate GPG
		playAchiIds = new Dictionary<string, string>
        { 
            {"FirstSteps", "ACHIEVEMENT_ID_FIRST_STEPS"},
            {"GoingPlaces", "ACHIEVEMENT_ID_GOING_PLACES" },
            {"MissionAccomplished", "ACHIEVEMENT_ID_MISSION_ACCOMPLISHED"},
            {"WormFood", "ACHIEVEMENT_ID_WORM_FOOD"},
            {"Forkalicious", "ACHIEVEMENT_ID_FORKLIFT"},
            {"AirTime", "ACHIEVEMENT_ID_AIR_TIME"},
            {"CloseCall", "ACHIEVEMENT_ID_CLOSE_CALL"},
            {"Completionist", "ACHIEVEMENT_ID_COMPLETIONIST"},
        };

        // After a failed sign-in, automatic sign-in stays off until Authenticate is called
        // directly and succeeds.
        if (savedData.SocialStatus != SavedData.SocialStatusType.Fail)
        {
            this.Authenticate();
        }
	}
	
	public void Authenticate()
	{
		Social.localUser.Authenticate(this.onAuth);
	}

	private void onAuth(bool success)
	{
		Debug.Log("Social Auth: " + success + ", " + Social.localUser.userName);
		SavedData savedData = Dependencies.Get<Persistent>().SavedData;
		SavedData.SocialStatusType oldStatus = savedData.SocialStatus;

		if (success)
        {
           savedData.SocialStatus = SavedData.SocialStatusType.Success; 
        }
        else
        {
            savedData.SocialStatus = SavedData.SocialStatusType.Fail;
        }

		// Saving only on a change avoids writing saved data on every launch.
		if (savedData.SocialStatus != oldStatus)
		{
			// save if changed
			Dependencies.Get<Persistent>().Save();
		}
	}
	
	public void AchievementCompleted(string achievementId)
	{
		this.AchievementProgress(achievementId, 1f);
	}

	public void AchievementProgress(string achievementId, float progress)
	{
		playAchiIds.TryGetValue(achievementId, out achievementId);
		// Exceptions from the social call are logged, not rethrown, so achievement logic keeps
		// running.
		try
		{
			// Example: progress 0.4 is sent as 40, and completion (1) as 100.
			double percentage = progress * 100;

			if (Social.localUser.authenticated)
			{
				Social.ReportProgress(achievementId, percentage, (bool success) => { if (! success) Debug.Log("Achievement reporting failed, success: " + success + "   id:" + achievementId); } );
			}
		}
		catch (Exception e)
		{
			Debug.LogWarning(e);
		}
	}
}
