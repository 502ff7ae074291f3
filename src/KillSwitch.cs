/*
 * Shows how many days remain in a 14-day window after the build time. Once the window has passed,
 * it opens a dialog that, after each dismissal, opens the download link and shows itself again.
 */
using System;
using fenladex;
using UnityEngine;
using UnityEngine.UI;

public class KillSwitch : MonoBehaviour {
	void Start() {
        var buildTime = BuildVersionLabel.GetBuildTime();
		var validTo = buildTime.AddDays(14);
		var timeNow = DateTime.UtcNow;
		TimeSpan diff = validTo - timeNow;
		// Uses one decimal, so 3.27 days shows as "3.3"; the value is negative once expired.
		GetComponent<Text>().text = diff.TotalDays.ToString("F1") + " Days left on this pre-release demo.";
		if ( diff.TotalSeconds < 0 ) {
			OpenError();
		}
	}

	private void OpenError() {
		var promise = Dependencies.Get<GenericDialogManager>(false).AddMessage("This pre-release demo has expired!\nGoto www.fenladex.example/dw to get the latest version");
		promise.Done(message => {
			Application.OpenURL("http://www.fenladex.example/dw");
            OpenError();
		});
	}
}
