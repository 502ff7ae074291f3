/*
 * Registers this component with the event dispatcher on Start and removes it on destroy; events
 * arrive at OnMevent.
 */
using UnityEngine;

public class FXManager : MonoBehaviour, IMeventListener<Mevent> 
{
    // Use this for initialization
	void Start () {

        MeventDispatcher<Mevent>.Instance.AddListener(this);
	}

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void OnMevent(Mevent mevent)
    {
        
    }
}
