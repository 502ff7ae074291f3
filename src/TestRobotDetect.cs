/*
 * On the first start only, shows a five-second countdown asking for a tap. If no touch arrives,
 * the run is flagged as a robot, this object survives scene loads, and it opens the vehicle scene,
 * switches vehicle and loads a random level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GooglePlayGames.BasicApi;

public class TestRobotDetect : MonoBehaviour {

	bool clicked;
	fenladex.input.TouchInputV2 touchInput;

	public static bool IsRobot { get; private set;}

	/// <summary>
	/// Static, so instances of this script in scenes loaded later disable themselves at once.
	/// </summary>
	private static bool hasRun = false;

	IEnumerator Start ()
	{
		if (hasRun) 
		{
			this.gameObject.SetActive (false);
			yield break;
		}

		touchInput = Dependencies.Get<fenladex.input.TouchInputV2>();

		hasRun = true;
		clicked = false;
		for (int i = 5; i > 0; i--)
		{
			this.GetComponentInChildren<Text>().text = "CLICK ME! " + i;
			yield return new WaitForSeconds(1);
		}
		if (! clicked)
		{
			IsRobot = true;
			// Detached from its parent because DontDestroyOnLoad works only on root objects.
			transform.parent = null;
			yield return new WaitForSeconds(0.5f);
			DontDestroyOnLoad(this.gameObject);
			Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Vehicles, false);
			yield return new WaitForSeconds(5);
			VehicleSelection sel = GameObject.FindObjectOfType<VehicleSelection>();
			sel.DebugNextVehicle();
			yield return new WaitForSeconds(5);
			System.Collections.Generic.List<string> levels = Dependencies.Get<LevelMap>().LevelNames;
			Dependencies.Get<LevelMap>().LoadLevelByIndex(UnityEngine.Random.Range(0, levels.Count));
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (touchInput.TouchCount > 0)
		{
			clicked=true;
			this.gameObject.SetActive(false);
		}
	}
}
