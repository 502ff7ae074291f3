/*
 * Builds the achievements screen once on start. For a fixed list of eight achievement ids, it
 * looks up each id's configuration in AchievementsManager, instantiates an entry prefab, fills in
 * the localized title, description and progress text, and starts a staggered scale-in animation.
 * Entries are laid out top to bottom in columns of four, and each new column is shifted right. Ids
 * with no matching configuration get no entry.
 */
using System;
using Achievements;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsPanel : MonoBehaviour {
	public Color UnachievedColor;

	public GameObject EntryPrefab;
	public RectTransform EntriesContainer;

	public GameObject ArrowLeft;
	public GameObject ArrowRight;

	Vector2 touchBeganAt;

	void Start() {
		// Display order. The loop index into this array also drives the animation stagger and the
		// column breaks.
		var achievementsToDisplay = new [] {
			AchievementType.FirstSteps, 
			AchievementType.GoingPlaces,
			AchievementType.MissionAccomplished,
			AchievementType.WormFood,
			AchievementType.AirTime,
			AchievementType.CloseCall,
			AchievementType.Completionist,
			AchievementType.Forkalicious,
		};
		var achievementsMgr = Dependencies.Get<AchievementsManager>();
		const float EntryWidth = 80;
		const float TAB1_OFFSET = 190;
		const float TAB2_OFFSET = EntryWidth*1.5f;
		const int CELL_COUNT = 4;

		// Column layout: y starts at 120 (EntryWidth*1.5) and drops 80 per entry, while x starts
		// at -190 and moves 380 after every fourth index. When all ids are found, indices 0–3 sit
		// at (-190,120), (-190,40), (-190,-40) and (-190,-120), and index 4 starts the next column
		// at (190,120).
		float entryX = -TAB1_OFFSET;
		float entryY = TAB2_OFFSET;
		int tabIdx = 0;
		for ( int i=0; i<achievementsToDisplay.Length; i++ ) {
			var achievementId = achievementsToDisplay[i];
			AchievementData entry = null;
			// Linear search by id, where the first match wins.
			for ( int j=0; j<achievementsMgr.AchievementConf.Count; j++ ) {
				if ( achievementsMgr.AchievementConf[j].Id == achievementId ) {
					entry = achievementsMgr.AchievementConf[j];
					break;
				}
			}
			// not found
			if ( entry == null ) {
				continue;
			}
			var go = Instantiate(EntryPrefab);
			var rt = go.GetComponent<RectTransform>();
			rt.SetParent(EntriesContainer, false);
			rt.anchoredPosition = new Vector3(entryX, entryY);
			
			// The prefab needs children named Title, Description and Progress, each with a Text.
			// Localization keys are the entry's TextKey plus "_title" or "_descr".
			rt.Find("Title").GetComponent<Text>().text = Localization.Get(entry.TextKey + "_title");
			rt.Find("Description").GetComponent<Text>().text = Localization.Get(entry.TextKey + "_descr");

			var progress = go.transform.Find("Progress").gameObject;
			// An achieved non-repeatable entry shows DONE, and an achieved repeatable one shows
			// its count, such as "3x", both in green. Otherwise the progress fraction is shown as
			// a percentage.
			if ( entry.Achived > 0 && entry.Repeatable == false ) {
				progress.GetComponent<Text>().text = "DONE";
				progress.GetComponent<Text>().color = Color.green;
			} else if ( entry.Achived > 0 && entry.Repeatable == true ) {
				progress.GetComponent<Text>().text = entry.Achived + "x";
				progress.GetComponent<Text>().color = Color.green;
			} else {
				// P0 renders 0.45 as "45%" or "45 %" depending on culture, and removing spaces
				// gives the compact form either way.
				progress.GetComponent<Text>().text = entry.Progress.ToString("P0").Replace(" ", string.Empty);
			}

			var scaleInOut = go.GetComponent<ScaleInOut>();
			// Entries pop in 0.1 s apart after a 0.3 s lead, and leave 0.05 s apart.
			scaleInOut.Delay = 0.3f + i*0.1f;
			scaleInOut.DelayOut = i*0.05f;
			scaleInOut.StartAnim();

			entryY -= EntryWidth;
			if ( (i+1) % CELL_COUNT == 0 ) {
				tabIdx++;
				entryX += TAB1_OFFSET*2;
				entryY = TAB2_OFFSET;
			}
		}
	}

	void Update() {
	}
}
