/*
 * Initializes DOTween with tweens on unscaled time, and Math3d, in Awake; then applies the saved
 * target frame rate in Start, once Persistent is available.
 */
using UnityEngine;

using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using DG.Tweening;


public class Startup : MonoBehaviour {

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		DOTween.Init();
		DOTween.defaultTimeScaleIndependent = true;
		Math3d.Init();
	}

	// Use this for initialization
	private void Start ()
	{
		SavedData savedData = Dependencies.Get<Persistent>().SavedData;
		Application.targetFrameRate = savedData.Settings.TargetFrameRate;
		Debug.Log("Startup");
	}

}
