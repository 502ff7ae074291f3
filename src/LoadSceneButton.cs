/*
 * On click, either reloads the current scene or loads the named scene through the shared
 * SceneLoader, depending on ReloadCurrentScene.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class LoadSceneButton : MonoBehaviour {
	public string SceneName;
	public bool ReloadCurrentScene;

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(OnBtn);
	}

	void OnBtn() {
		if ( ReloadCurrentScene ) {
			Dependencies.Get<SceneLoader>().ReloadScene();
		} else {
			Dependencies.Get<SceneLoader>().LoadScene(SceneName);
		}
	}
}
