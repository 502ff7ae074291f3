/*
 * Sends each screen view and event to both Google Analytics and Unity Analytics; Awake starts the
 * Google session and logs the app-start screen.
 */
using UnityEngine;

using UnityEngine.Analytics;

public class TrackingWrapper : MonoBehaviour
{
	public GoogleAnalyticsV4 Google;

	private void Awake()
	{
		Dependencies.Set(this);
		this.Google.StartSession();
		this.LogScreen(ScreenId.AppStart);
	}

	public void LogScreen(ScreenId id, int levelIndex=-1)
	{
		// screen ids, concat with level 01-10
		string screenId = id.ToString();
		if (id == ScreenId.Level)
		{
			// Example: the Level screen with index 3 becomes Level_03.
			screenId += "_" + levelIndex.ToString("00");
		}

		Google.LogScreen(screenId);

		Analytics.CustomEvent("screen", new System.Collections.Generic.Dictionary<string, object>
		{
        	{"screenId", screenId}
        });
    }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 0)
	{
		Google.LogEvent(eventCategory, eventAction, eventLabel, value);

		Analytics.CustomEvent(eventCategory, new System.Collections.Generic.Dictionary<string, object>
		{
        	{"eventAction", eventAction},
        	{"eventLabel", eventLabel},
        	{"value", value}
        });
	}

	public void LogAchievement(string textKey, int timesAchieved)
	{
		// The completion count goes into the numeric value field.
		this.LogEvent("achievement", textKey, "achieved", timesAchieved);
	}
}
