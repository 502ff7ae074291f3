/*
 * Builds one detector per configured achievement at startup, after merging saved progress into the
 * configuration, then updates the detectors each frame and shows queued pop-ups one at a time.
 * Detectors call Achieved, which logs to analytics, reports completion to the social platform,
 * queues a pop-up and marks saved data dirty. The configuration list itself becomes the saved
 * list, so detectors, persistence and GetAchievement all share the same AchievementData objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Achievements;

namespace Achievements
{
	public class AchievementsManager : MonoBehaviour
	{
        public GameObject AchievedPrefab;
        public float PopupDelay = 1.5f;
        [InspectorButton("DebugAchieve")]
        public bool DebugAchieveBtn;

		public List<AchievementData> AchievementConf;

        /// <summary>
        /// Starts at zero, so a queued pop-up shows on the first Update that sees it; each pop-up
        /// then resets it to PopupDelay.
        /// </summary>
        private float timeUntilPopup;

		private List<AchievementDetector> achievements = new List<AchievementDetector>();

		/// <summary>
		/// First in, first out: Achieved appends to the end and Update takes from index 0.
		/// </summary>
		private List<AchievementData> popupQueue = new List<AchievementData>();

        private void DebugAchieve()
        {
            this.Achieved(achievements[0]);    
        }

        private void Awake()
        {
			// Registered in Awake so that detectors created in Start and triggered later can find
			// this manager through Dependencies.
			Dependencies.Set(this);
        }

        private void Start()
        {
			List<AchievementData> savedAchievements = Dependencies.Get<Persistent>().SavedData.AchievementData;
			LevelMap lMap = Dependencies.Get<LevelMap>();

			foreach (AchievementData conf in AchievementConf)
			{
				// set saved values
				foreach (AchievementData saved in savedAchievements)
				{
					// Matched by Id; configured entries with no saved match keep their inspector
					// values.
					if (saved.Id == conf.Id)
					{
						conf.Progress = saved.Progress;
						conf.Achived = saved.Achived;
						break;
					}
				}

				// set achievements
				AchievementDetector detector = null;
				if (conf.Id == AchievementType.FirstSteps) // Complete level 1
				{
					detector = new CompleteLevelDetector(1);
				}
                else if (conf.Id == AchievementType.GoingPlaces) // Complete level 5
				{
					detector = new CompleteLevelDetector(5);
				}
				else if (conf.Id == AchievementType.MissionAccomplished) // Complete game
				{
					// Last index of the level list, so with 10 level names this detector completes
					// at level index 9.
					detector = new CompleteLevelDetector(lMap.LevelNames.Count - 1);
				}
				else if (conf.Id == AchievementType.WormFood) // Player gets killed
				{
					detector = new MeventAchievementDetector(Mevent.MeventType.PlayerKilled);
				}
				else if (conf.Id == AchievementType.Forkalicious) // Deliver with forklift
				{
					detector = new VehicleDetector(VehicleType.Forklift);
				}
				else if (conf.Id == AchievementType.AirTime) // Jump 100m
				{
					detector = new JumpDetector(100f);
				}
				else if (conf.Id == AchievementType.CloseCall) // Level complete with low health
				{
					detector = new CloseCallDetector(0.25f);
				}
				else if (conf.Id == AchievementType.Completionist) // All stars
				{
					detector = new LevelStarsDetector(lMap.LevelNames.Count, 3);
				}

				else
				{
					Debug.LogWarning("ERROR missing achievement detector! " + conf.Id);
					// Unknown ids get no detector but stay in AchievementConf and in saved data.
					continue;
				}

				detector.Data = conf;
				detector.Init();
				achievements.Add(detector);
			}

			// write data in case new levels were added or ids changed
			Dependencies.Get<Persistent>().SavedData.AchievementData = AchievementConf;
        }

		public AchievementData GetAchievement(AchievementType id)
		{
			foreach (AchievementData d in AchievementConf)
			{
				if (d.Id == id)
				{
					return d;
				}
			}
			return null;
		}

        public void Achieved(AchievementDetector detector)
        {
			Dependencies.Get<TrackingWrapper>().LogAchievement(detector.Data.TextKey, detector.Data.Achived);
            Dependencies.Get<SocialWrapper>().AchievementCompleted(detector.Data.Id.ToString());
            popupQueue.Add(detector.Data);
			Dependencies.Get<Persistent>().Dirty = true;
        }

        private void Update()
        {
			for (int i  = 0; i < achievements.Count; i++)
			{
				AchievementDetector detector = achievements[i];
				detector.Update();
			}

			// Below half speed the countdown uses unscaled time, so pop-ups keep their real-time
			// spacing during slow motion.
			if (Time.timeScale < 0.5f)
			{
				// editor "bullet time" 
				timeUntilPopup -= Time.unscaledDeltaTime;
			}
			else
			{
				timeUntilPopup -= Time.deltaTime;
			}

            // At most one pop-up per frame; while the queue is empty the timer keeps dropping
            // below zero, so the next achievement pops up at once.
            if (timeUntilPopup <= 0 && popupQueue.Count > 0)
            {
                timeUntilPopup = PopupDelay;
                AchievementData data = popupQueue[0];
                popupQueue.RemoveAt(0);

				GameObject achObj = GameObject.Instantiate(AchievedPrefab);
				RectTransform trans = achObj.GetComponent<RectTransform>();
				GameObject titleObj = trans.Find("AchiName").gameObject;
				// The localization key is the achievement id plus _title, for example
				// AirTime_title.
				titleObj.GetComponent<UnityEngine.UI.Text>().text = Localization.Get(data.TextKey + "_title");
				// worldPositionStays is false, so the prefab keeps its local RectTransform layout
				// under the Canvas-tagged object.
				trans.SetParent(GameObject.FindGameObjectWithTag(Tags.Canvas).transform, false);
            }
        }
	}
}
