/*
 * On each level completion, counts the completed levels whose saved result has at least the
 * required stars, reports that count as a fraction of the level count, and triggers once every
 * level qualifies.
 */
using System;
using Achievements;
using UnityEngine;
using FenladexUnity;

namespace Achievements
{
	public class LevelStarsDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private int levelCount;
		private int starReq;
		
		public LevelStarsDetector(int levelCount, int stars)
		{
			// Zero is rejected because levelCount divides the progress fraction.
			if (levelCount == 0)
			{
				throw new Exception("levelCount cannot be 0");
			}

			this.levelCount = levelCount;
			this.starReq = stars;
			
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
				Persistent persist = Dependencies.Get<Persistent>();
				SavedData data = persist.SavedData;

				// count all completed levels
				int completes = persist.LevelCompleteCount;
				int qualifyingLevels = 0;
				// Only indices below Persistent.LevelCompleteCount are checked, so later levels
				// add nothing even if they have saved results.
				for (int levelIndex = 0; levelIndex < completes; levelIndex++)
				{
					string name = lMap.GetLevelName(levelIndex);
					LevelResult result = data.GetResult(name);
					if (result != null && result.StarCount >= starReq)
					{
						qualifyingLevels++;
					}
				}

                // Example: 4 qualifying levels out of 10 gives 0.4.
                float newProg = (float)qualifyingLevels / levelCount;

                if (newProg > Data.Progress)
                {
                    Data.Progress = newProg;
                    ReportProgress();
                }

                if (qualifyingLevels >= levelCount)
                {
                    Trigger();
                }
            }
        }
	}
}
