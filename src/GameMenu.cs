/*
 * Pause-menu panel: while it exists the music's low-pass filter stays on, and its two buttons
 * either reload the current scene or load the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameMenu : MonoBehaviour 
{
    public Button MenuBtn;
    public Button RetryBtn;
	
	void Start () 
    {
        Dependencies.Get<MusicPlayer>().LowPassFilter = true;
        RetryBtn.onClick.AddListener(() => Dependencies.Get<SceneLoader>().ReloadScene());
        MenuBtn.onClick.AddListener(() => Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Menu));
	}

    void OnDestroy()
    {
        Dependencies.Get<MusicPlayer>().LowPassFilter = false;
    }
}
