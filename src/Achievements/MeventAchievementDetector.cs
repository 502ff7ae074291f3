/*
 * Triggers the first time an event of the constructor's type is dispatched; after that the Achived
 * check ignores further events.
 */
using System;

namespace Achievements
{
	public class MeventAchievementDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private Mevent.MeventType meventType;
		
		public MeventAchievementDetector(Mevent.MeventType meventType)
		{
			this.meventType = meventType;
			MeventDispatcher<Mevent>.Instance.AddListener(this);
		}

		public void OnMevent(Mevent mevent)
		{
			if (Data.Achived > 0)
            {
                return;
            }

			if (mevent.Type == meventType)
			{
				Trigger();
			}
		}
	}
}
