/*
 * Triggers once when a level completes while the ratio of CurrentHealth to MaxHealth is at or
 * below the constructor's threshold; for example, 0.25 means a quarter of max health or less.
 */
using System;

namespace Achievements
{
	public class CloseCallDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private float healthPercentage;

		public CloseCallDetector(float healthPercentage)
		{
            this.healthPercentage = healthPercentage;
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
				Player p = Dependencies.Get<Player>();
                if (p.CurrentHealth / p.MaxHealth <= healthPercentage)
                {
                    Trigger();    
                }
			}
		}
	}
}
