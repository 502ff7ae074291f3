/*
 * Stays visible only until the first level is completed. Until then it bobs along its up axis by
 * up to AnimDist, following a sine of time scaled by AnimSpeed.
 */
using UnityEngine;

public class FirstPlayNotifier : MonoBehaviour {
    Vector3 orgPos;

    public float AnimSpeed = 1;
    public float AnimDist = 10;

	void Start() {
        if ( Dependencies.Get<Persistent>().LevelCompleteCount > 0 ) {
            gameObject.SetActive(false);
        } else {
            orgPos = transform.localPosition;
        }
	}
	
	void Update() {
        transform.localPosition = orgPos + transform.up*Mathf.Sin(Time.time * AnimSpeed)*AnimDist;
	}
}
