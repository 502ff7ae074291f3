/*
 * Raises progress on each level completion as the current level index approaches the target, and
 * triggers once when the target level is completed with at least the required stars.
 */
using System;
using Achievements;
using UnityEngine;
using FenladexUnity;

namespace Achievements
{
	// levelIndex = 1 means level 01
	public class CompleteLevelDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private int levelIndex;
		private float stars;

		public CompleteLevelDetector(int levelIndex, int stars=0)
		{
			// Zero is rejected because levelIndex divides the progress ratio.
			if (levelIndex == 0)
			{
				throw new Exception("levelIndex cannot be 0");
			}

			this.levelIndex = levelIndex;
			this.stars = stars;
			MeventDispatcher<Mevent>.Instance.AddListener(this);
		}

		public void OnMevent(Mevent mevent)
		{
			if (Data.Achived > 0)
            {
                return;
            }

            if (mevent.Type == Mevent.MeventType.LevelComplete)
            {
                LevelMap lMap = Dependencies.Get<LevelMap>();
                int curLevel = lMap.CurrentLevelIndex;
                // Example: with target 5, completing level index 2 gives 0.4; replaying an earlier
                // level never lowers the stored progress.
                float newProg = (float)curLevel / levelIndex;

                if (newProg > Data.Progress)
                {
                    Data.Progress = newProg;
                    ReportProgress();
                }

                if (curLevel == levelIndex
                    && mevent.NewLevelResult.StarCount >= stars)
                {
                    Trigger();
                }
            }
        }
    }
}
