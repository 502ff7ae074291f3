/*
 * Per-achievement state stored in saved data: Id, Achived count and Progress are serialized, while
 * Repeatable and ScoreValue always take their field defaults.
 */
using System;

namespace Achievements
{
	[Serializable]
	public class AchievementData
	{
		public AchievementType Id;

		[NonSerialized]
		public bool Repeatable = false;

		public int Achived;

		public float Progress; // 0 to 1

		[NonSerialized]
		public int ScoreValue = 100;

		[NonSerializedProperty]
		public string TextKey
		{
			get
			{
				return Id.ToString();
			}
		}
	}
}
