/*
 * Hides its object until at least LevelCount levels are completed.
 */
using UnityEngine;

public class ToggleOnLevelesCompleted : MonoBehaviour {
	public int LevelCount;

	void Start() {
		if ( Dependencies.Get<Persistent>().LevelCompleteCount < LevelCount ) {
			gameObject.SetActive(false);
		}
	}
}
