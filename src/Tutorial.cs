/*
 * Step-through tutorial in which each step shows one frame and its localized text. The first three
 * steps advance when the player makes the shown touch, and later steps advance through the Next
 * button, with the last one closing the tutorial and resuming time.
 */
using UnityEngine;
using UnityEngine.UI;
using fenladex;

public class Tutorial : MonoBehaviour 
{
	public Text Text;
	public Button NextBtn;

	[Space]
	public GameObject[] Frames;

	private int currentFrame;

	private fenladex.input.TouchInputV2 input;

	void Start()
	{
		input = Dependencies.Get<fenladex.input.TouchInputV2>();

        NextBtn.onClick.AddListener(Next);

		ActiveFrame(0);
	}

	private void ActiveFrame(int active)
	{
		currentFrame = active;

		for (int i = 0; i < Frames.Length; i++) 
		{
			Frames [i].SetActive (i == active);			
		}

		string key = null;

		switch (currentFrame) 
		{
		case 0:
			key = "tutorial_turn_left"; 
			break;
		case 1:
			key = "tutorial_turn_right"; 
			break;
		case 2:
			key = "tutorial_brake"; 
			break;
		case 3:
			key = "tutorial_drift"; 
			break;
		case 4:
			key = "tutorial_pickups"; 
			break;
		case 5:
			key = "tutorial_pickupzone"; 
			break;
		}

		Text.text = Localization.Get(key);

		// Next is hidden for the touch-driven steps 0 to 2.
		NextBtn.gameObject.SetActive (currentFrame > 2);
	}

	private void Next()
	{
		// Time scale is set back to 1 because TutorialInstantiator pauses the game while the
		// tutorial shows.
		if (currentFrame == Frames.Length - 1) 
		{
			gameObject.SetActive (false);
			Time.timeScale = 1;
		}
		else
		{
			ActiveFrame (currentFrame + 1);
		}
	}

	void Update()
	{
		bool next = false;

        if(currentFrame == 0 || currentFrame == 1)
        {
            next = Turning();
        }

		if(currentFrame == 2)
		{
			next = Brake();
		}

		if(next)
		{
			Next();
		}
	}

	bool Turning()
	{
		for (int i = 0; i < input.TouchCount; i++) 
		{
			if(input.GetTouch(i).Phase == TouchPhase.Began)
			{
				Vector2 pos = input.GetTouch(i).Position;
				// Screen.width/2 is integer division, and a touch exactly on the middle counts for
				// neither side.
				if(pos.x < Screen.width/2 && currentFrame == 0)
				{
					return true;
				}
				if(pos.x > Screen.width/2 && currentFrame == 1)
				{
					return true;
				}
			}		
		}

		return false;
	}

	/// <summary>
	/// These remember, per screen half, whether the latest began or ended touch there was a press,
	/// so braking needs both halves held at once.
	/// </summary>
	bool brakeLeft;
	bool brakeRight;

	bool Brake()
	{
		for (int i = 0; i < input.TouchCount; i++) 
		{
			fenladex.input.TouchPoint touch = input.GetTouch(i);

			if(touch.Phase == TouchPhase.Began || touch.Phase == TouchPhase.Ended)
			{
				Vector2 pos = touch.Position;
				if(pos.x < Screen.width/2)
				{
					brakeLeft = touch.Phase == TouchPhase.Began;
				}
				if(pos.x > Screen.width/2)
				{
					brakeRight = touch.Phase == TouchPhase.Began;
				}
			}		
		}

		return brakeLeft && brakeRight;
	}
}
