/*
 * When its button is clicked, toggles music or sound effects in saved data, swaps its icon between
 * the sprite it started with and OffStateSprite, and saves at once.
 */
using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioButton : MonoBehaviour
{
	public enum AudioGroup
	{
		Music, Sfx
	}

    public AudioGroup Type;
    public Image Icon;
    public Sprite OffStateSprite;
    
    private Sprite onStateSprite;

	private Persistent pers;
	
	private void Start()
	{
        GetComponent<Button>().onClick.AddListener(Toggle);
        pers = Dependencies.Get<Persistent>();
		// The icon's starting sprite becomes the on-state image, so it must be read before
		// UpdateIcon can replace it.
		onStateSprite = Icon.sprite;

		if (this.Type == AudioGroup.Music)
		{
			UpdateIcon(pers.SavedData.MusicEnabled);
		}
		else
		{
			UpdateIcon(pers.SavedData.SfxEnabled);
		}
	}

	private void UpdateIcon(bool newState)
	{
		if (newState)
		{
			Icon.sprite = onStateSprite;
		}
		else
		{
			Icon.sprite = OffStateSprite;	
		}
	}
	
	private void Toggle()
	{
		bool newState;
		if (this.Type == AudioGroup.Music)
		{
			newState = pers.SavedData.MusicEnabled = ! pers.SavedData.MusicEnabled;
		}
		else
		{
			newState = pers.SavedData.SfxEnabled = ! pers.SavedData.SfxEnabled;
        }

		UpdateIcon(newState);
        pers.Save();
	}
}
