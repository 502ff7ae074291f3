/*
 * Central scene switcher registered in Dependencies: every load shows a loading screen, dispatches
 * PreLevelLoad, waits two frames, forces a garbage collection, sets the shadow distance for the
 * scene and then loads it synchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using fenladex;

public class SceneLoader : MonoBehaviour
{
	public enum SceneName
	{
		Menu,
		Vehicles,
		Outro,
	}

	private GameObject loadingScreen;

	private void Awake()
	{
        Dependencies.Set(this);
	}

	public void ReloadScene()
	{
		string sceneId = SceneManager.GetActiveScene().name;
		LoadScene(sceneId, true);
	}

	public void LoadScene(SceneName sceneId, bool showLoadingBg=true)
	{
		this.LoadScene(sceneId.ToString(), showLoadingBg);
	}

	public void LoadScene(string sceneId, bool showLoadingBg=true)
	{
		StartCoroutine(LoadSceneDo(sceneId, showLoadingBg));
	}

	public void ShowLoadingScreen()
	{
		loadingScreen = Dependencies.Get<GenericDialogManager>().OpenLoadingScreen();
	}

	public void HideLoadingScreen()
	{
		if (loadingScreen != null)
		{
			Destroy(loadingScreen);	
		}
	}
	
	private IEnumerator LoadSceneDo(string sceneId, bool showLoadingBg)
	{
		// Reuses a loading screen that is already open, so one opened through ShowLoadingScreen
		// before loading is not duplicated.
		if (loadingScreen == null)
		{
			ShowLoadingScreen();
		}

		if (! showLoadingBg)
		{
			Transform trans = loadingScreen.transform.Find("Bg");
			trans.gameObject.SetActive(false);
		}

		Mevent mevent = new Mevent(Mevent.MeventType.PreLevelLoad);
        MeventDispatcher<Mevent>.Instance.DispatchMevent(mevent);
		
		// one frame for onents to receive mevent
		yield return null;
		
		// let loadingscreen appear
		yield return null;
		
		// hint GC to cleanup memory from old game
		System.GC.Collect();

		// Shadow distance by scene name: Vehicles 30, Outro 60, and any other name, including
		// Menu, 140.
		if (sceneId == SceneName.Vehicles.ToString())
		{
			QualitySettings.shadowDistance = 30f;
		}
		else if (sceneId == SceneName.Outro.ToString())
		{
			QualitySettings.shadowDistance = 60f;
		}
		else // game
		{
			QualitySettings.shadowDistance = 140f;
		}

		SceneManager.LoadScene(sceneId);
	}
}
