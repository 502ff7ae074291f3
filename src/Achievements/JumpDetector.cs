/*
 * Measures the straight-line distance from the last position with any wheel grounded to the
 * position on landing, while the level runs between the player-delivered and pickup-zone-activated
 * events. Progress keeps the best distance as a fraction of the threshold, and a jump that reaches
 * the threshold triggers once.
 */
using System;
using UnityEngine;

namespace Achievements
{
	public class JumpDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private Player player;
        private float distThreshold;
        private bool gameRunning;

        private int groundCount;
        private Vector3 lastGroundedPos;

		public JumpDetector(float distance)
		{
            this.distThreshold = distance;
            this.gameRunning = false;
			MeventDispatcher<Mevent>.Instance.AddListener(this);
		}


		public override void Update()
        {
            if (!gameRunning)
            {
                return;    
            }

            if (player == null)
            {
                return;
            }

            int newGroundCount = player.WheelsGroundedCount;
            // A landing is the frame where the grounded wheel count goes from zero to positive;
            // for example, 40 m against a 100 m threshold gives 0.4.
            if (newGroundCount > 0 && groundCount == 0)
            {
                // just landed, update threshold progress
                Vector3 groundPos = player.transform.position;
                float dist = (lastGroundedPos - groundPos).magnitude;
                float newProg = Mathf.Clamp01(dist / distThreshold);
                if (newProg > Data.Progress)
                {
                    Data.Progress = newProg;
                    ReportProgress();
                }

				if (dist >= distThreshold && Data.Achived == 0)
				{
					Trigger();	
				}
            }

            // Updated on every grounded frame, so a jump is measured from the spot where the
            // wheels last touched before takeoff.
            if (newGroundCount > 0)
            {
                lastGroundedPos = player.transform.position;    
            }
            groundCount = newGroundCount;
        }
		
		public void OnMevent(Mevent mevent)
		{
			if (Data.Achived > 0)
            {
                return;
            }

			if (mevent.Type == Mevent.MeventType.PlayerDelivered)
			{
				// level started
				this.player = Dependencies.Get<Player>();

                lastGroundedPos = player.transform.position;
				this.gameRunning = true;
			}
			else if (mevent.Type == Mevent.MeventType.PickupZoneActivated)
			{
				// level finished
				this.gameRunning = false;
			}
		}
	}
}
