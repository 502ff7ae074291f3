/*
 * Plays the shared button sound through AudioPlayer whenever the required Button on this object is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Button))]
public class ButtonTapAudio : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Button>().onClick.AddListener(OnBtnClick);
	}

	void OnBtnClick()
	{
		Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.Button);
	}
	
}
