/*
 * Binds the settings screen to the saved GameSettings. The ghosts toggle and the
 * steering-smoothing selector start from the stored values, and each change writes back and marks
 * Persistent dirty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsPanel : MonoBehaviour 
{
	public Toggle GhostsToggle;
	[Space]
	public OptionSelector SteeringSmooth;
	public Button ReloadPurchasesBtn;
	GameSettings gameSettings;

	void Start()
	{
		var pers = Dependencies.Get<Persistent>();
		gameSettings = pers.SavedData.Settings;

		GhostsToggle.isOn = gameSettings.EnableGhosts;
		GhostsToggle.onValueChanged.AddListener(OnToggle);

		// SteeringSmooth
		{
			var old = gameSettings.SteeringSmooth;
			// The keys 0, 1 and 2 are the values stored in SteeringSmooth.
			var opts = new List<KeyValuePair<int, string>>() 
				{	new KeyValuePair<int, string>(0, "off"),
					new KeyValuePair<int, string>(1, "low"),
					new KeyValuePair<int, string>(2, "high")
				};

			SteeringSmooth.Init(opts, Localization.Get("steering_smoooth"), old);

			SteeringSmooth.Changed += (sender) => {
				gameSettings.SteeringSmooth = sender.Selected.Key;
                var persistent = Dependencies.Get<Persistent>();
                persistent.Dirty= true;
			};

			
		}

		ReloadPurchasesBtn.gameObject.SetActive(false);

	}

	void OnToggle(bool value)
	{
		// isOn already equals value here; the handler also reapplies the stored target frame rate.
		gameSettings.EnableGhosts = GhostsToggle.isOn;
		Application.targetFrameRate = gameSettings.TargetFrameRate;
        var persistent = Dependencies.Get<Persistent>();
        persistent.Dirty= true;
	}
}
