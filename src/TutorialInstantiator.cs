/*
 * Shows the tutorial prefab with time paused only when no level has been completed and
 * TestRobotDetect.IsRobot is false; otherwise it resumes time and deactivates itself.
 */
using UnityEngine;
using fenladex;

public class TutorialInstantiator : MonoBehaviour 
{
	public GameObject TutorialPrefab;

	void Start () 
	{
		bool showTutorial = Dependencies.Get<Persistent>().LevelCompleteCount == 0 && !TestRobotDetect.IsRobot;

        if(showTutorial)
        {        
			GameObject go = Instantiate(TutorialPrefab);
			go.transform.SetParent(transform, false);

			Time.timeScale = 0;
        }
        else
        {        
			Time.timeScale = 1;

			gameObject.SetActive(false);
        }
	}
}
