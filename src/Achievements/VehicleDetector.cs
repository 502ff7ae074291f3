/*
 * On the player-delivered event, triggers once if the vehicle stored as selected in saved data has
 * the type given at construction.
 */
using System;

namespace Achievements
{
	// At player deliver, trigger achievement if selected vehicle matches type
	public class VehicleDetector : AchievementDetector, IMeventListener<Mevent>
	{
		private VehicleType vehType;

		public VehicleDetector(VehicleType type)
		{
			this.vehType = type;

			MeventDispatcher<Mevent>.Instance.AddListener(this);
		}

		public void OnMevent(Mevent mevent)
		{
			if (Data.Achived > 0)
            {
                return;
            }

			if (mevent.Type == Mevent.MeventType.PlayerDelivered)
			{
				Persistent p = Dependencies.Get<Persistent>();
				// Uses the saved selection, not the vehicle object in the scene.
				if (p.SavedData.SelectedVehicle == vehType)
				{
					Trigger();
				}
			}
		}
	}
}
