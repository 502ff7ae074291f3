/*
 * Waits LoadDelay seconds of scaled time after the object starts, then loads the scene named in
 * Scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

// its not loadscene callback, but that was too tedious
public class LoadScene : MonoBehaviour {

	public string Scene;
	public float LoadDelay = 0.5f;

	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(LoadDelay);
		SceneManager.LoadScene(Scene);
	}
}
