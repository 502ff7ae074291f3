/*
 * Steps through a list of key/label options with next and previous buttons, showing the current
 * label and raising Changed after each press. Init must run before any press, because the
 * selection is read from Options.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class OptionSelector : MonoBehaviour {
	public Text TitleText;

	int index;
	public Text SelectedText;
	public Button NextBtn;
	public Button PrevBtn;

    public List<KeyValuePair<int, string>> Options {
        get; private set;
    }

    public KeyValuePair<int, string> Selected {
        get {
            return Options[index];
        }
    }

	[Space]
	public bool WrapAround = true;

	public void Init(List<KeyValuePair<int, string>> options, string titleText, int startIndex) {
		index = startIndex;
		Options = options;
        TitleText.text = titleText;
        UpdateSelection();
    }

    public delegate void ChangedEventHandler(OptionSelector sender);
    public event ChangedEventHandler Changed;

    void Start() {
        NextBtn.onClick.AddListener(OnNext);
        PrevBtn.onClick.AddListener(OnPrev);
	}

	void OnNext() {
		index++;
		UpdateSelection();
        // Changed fires only on button presses, not from Init.
        if ( Changed != null ) {
            Changed(this);
        }
	}

	void OnPrev() {
		index--;
		UpdateSelection();
        if ( Changed != null ) {
            Changed(this);
        }
	}
	
	private void UpdateSelection() {
		if ( WrapAround ) {
			if ( index < 0 ) {
				// Handles one step below zero: with 3 options, index -1 becomes 2 and index 3
				// becomes 0. A start index below -Count stays negative after the modulo.
				index += Options.Count;
			}
			index = index % Options.Count;
		} else {
			// Without wrapping, the index stops at the ends. Both branches need a non-empty
			// Options list.
			index = Mathf.Clamp(index, 0, Options.Count-1);
		}
		SelectedText.text = Selected.Value;
	}
}
