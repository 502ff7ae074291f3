/*
 * A level-select button. SetData fills in the index, best time, stars and lock state from a
 * LevelResult, and CurrentlySelected recolours every text, image and star to show selection or
 * lock state.
 */
using fenladex;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {
	public Color IdleColor;
	public Color LockedColor;
	public Color SelectedColor;
	public Text LevelIndexText;
	public Text LevelNameText;
	public Text ResultText;
	public Image[] Imgs;
	public GameObject[] Stars;
    public GameObject StarsBg;
    public Button Btn;

    bool currentlySelected;
    bool isUnlocked;

    public bool Unlocked {
        get {
            return isUnlocked;
        }
        private set {
            isUnlocked = value;
        }
    }
    public string LevelName {
        get; private set;
    }

	void Start() {
		CurrentlySelected = false;
	}

    public void SetData(int index, string levelName, LevelResult levelResult, bool unlocked) {
        LevelName = levelName;
        // Shown one-based, so index 0 displays as level 1.
        LevelIndexText.text = "#" + NumberFormatter.AddZero(index+1);
        Unlocked = unlocked;
        int starCount = 0;
        if ( levelResult != null ) {
            // Time is truncated to an int before formatting.
            ResultText.text = NumberFormatter.FormatTime((int)levelResult.Time);
            starCount = levelResult.StarCount;
        } else {
            // Without a result there is no time, the star background is hidden, and starCount
            // stays 0, so every star is hidden.
            ResultText.text = "-";
            StarsBg.SetActive(false);
        }
        for ( int i=0; i<Stars.Length; i++ ) {
            // Shows the first starCount stars, e.g. two of three when starCount is 2.
            Stars[i].SetActive(i <= starCount-1);
        }

        // Locked levels show the localized "locked" text instead of any time.
        if ( unlocked == false ) {
            ResultText.text = Localization.Get("locked");
        }
		// Imgs needs at least two entries, and the second is visible only for unlocked levels.
		Imgs[1].gameObject.SetActive(unlocked);
    }

    public MenuPlanet.LevelCrater Crater {
        get; set;
    }

	public bool CurrentlySelected {
		get {
			return currentlySelected;
		}
		set {
			currentlySelected = value;
            // The selection colour takes precedence over the locked or idle colour.
            Color c = Unlocked ? IdleColor : LockedColor;
			if ( value ) {
				c = SelectedColor;
			} 

			LevelIndexText.color = c;
			ResultText.color = c;
			for ( int i=0; i<Imgs.Length; i++ ) {
				Imgs[i].color = c;
			}
            for ( int i=0; i<Stars.Length; i++ ) {
                // Each star needs an Image component.
                Stars[i].GetComponent<Image>().color = c;
            }
		}
	}
}
