/*
 * Writes the build version into a Text: the Version prefix plus a build number read from the
 * buildVersion text resource, optionally followed by the UTC build date and time derived from the
 * assembly version.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersionLabel : MonoBehaviour {
    public bool ShowExtraInfo;
    public string Version = "0.1";
	public string Format = "{0}";

    public static DateTime GetBuildTime() {
        System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
        DateTime day1 = new DateTime(2000, 1, 1, 0, 0, 0);
        TimeSpan span = new TimeSpan(version.Build, 0, 0, version.Revision * 2);
        return day1.Add(span);
    }

	void Start() {
		var textAsset = Resources.Load<TextAsset>("buildVersion");
        // Throws if the resource is missing or its text is not an integer.
        int buildVersion = Convert.ToInt32(textAsset.ToString());
        if ( ShowExtraInfo ) {
            var buildTime = GetBuildTime();
                buildTime = buildTime.ToUniversalTime();
            var dateString = String.Format("{0}-{1}-{2}", buildTime.Year, buildTime.Month, buildTime.Day);
            GetComponent<Text>().text = string.Format(Format, Version + "." + buildVersion.ToString() + " " +  dateString + " " + buildTime.ToShortTimeString());
        } else {
		    GetComponent<Text>().text = string.Format(Format, Version + "." + buildVersion.ToString());
        }
	}
}
