/*
 * Base for achievement detectors: subclasses watch game state, move Data.Progress and call
 * Trigger, which counts each completion and tells the manager on the first one, or on every one if
 * repeatable.
 */
using System;
namespace Achievements
{
	public abstract class AchievementDetector
	{
		public AchievementData Data
		{
			get;
			set;
		}

		public virtual void Init()
		{
		}

		public virtual void Update()
		{
		}

		protected void ReportProgress()
		{
			// A finished achievement is reported through AchievementCompleted, so progress stops
			// being sent once it reaches 1.
			if (Data.Progress < 1f)
			{
				Dependencies.Get<SocialWrapper>().AchievementProgress(Data.Id.ToString(), Data.Progress);
			}
		}

		public void Trigger()
		{
			this.Data.Achived++;
			if (this.Data.Achived == 1 || this.Data.Repeatable)
			{
				Dependencies.Get<AchievementsManager>().Achieved(this);
			}
		}
	}
}
