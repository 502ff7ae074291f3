/*
 * Creates one button per level name, each with a staggered slide-in and a click handler that loads
 * its level. The LayoutGroup places the buttons off-screen for one frame, and then the layout is
 * frozen.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;



public class LevelList : MonoBehaviour {
	public GameObject LevelButton;
	
	IEnumerator Start() {
		// Shifted 1000 units right while the buttons are created and laid out, then shifted back
		// after the layout pass.
		transform.localPosition += Vector3.right*1000;
		LevelMap levels = Dependencies.Get<LevelMap>();
		var delayed = 0.5f;
		foreach (var level in levels.LevelNames){
			var go = Instantiate(LevelButton);
			go.transform.SetParent(transform, false);
			AssignClick(go, level, levels);
			
			var si = go.AddComponent<ScaleInOut>();
			si.From = new Vector3(1.5f, 0, 0);
			si.Duration = 0.25f;
			si.Delay = delayed;
			si.DelayOut = delayed;
			delayed += 0.1f;
			
			go.GetComponentInChildren<Text>().text = level;
		}
		yield return null;
		
		// After one frame the layout has placed the buttons, and disabling it leaves their
		// positions fixed.
		GetComponent<LayoutGroup>().enabled = false;
		
		transform.localPosition -= Vector3.right*1000;
	}
	
	/// <summary>
	/// Each listener captures its own level argument.
	/// </summary>
	void AssignClick(GameObject go, string level, LevelMap levels) {
		go.GetComponent<Button>().onClick.AddListener(() => {	levels.LoadLevel(level);});
	}
}
