/*
 * Beside a Button: a click destroys Target, the panel, menu or dialog the button closes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class CloseButton : MonoBehaviour {
	public GameObject Target;

	void Start () {
		GetComponent<Button>().onClick.AddListener(OnBtn);
	}

	void OnBtn() {
		Destroy(Target);
	}
}
