/*
 * Each frame, moves this object to the touch positions from either TouchInputV2 or Unity's Input.
 * Alternatively, it collects the positions of each touch between Began and Ended and logs them.
 */
using System.Text;
using fenladex.input;
using UnityEngine;

public class FollowTouch : MonoBehaviour 
{
	TouchInputV2 touchInput;

	public bool UseFenladexInput;
	public bool OnlyLogValues;

	StringBuilder strBuff;

	void Start () 
	{
		touchInput = Dependencies.Get<TouchInputV2>();
		strBuff = new StringBuilder();
	}

	void Update () 
	{
		if (OnlyLogValues)
		{
			for (int i = 0; i < touchInput.TouchCount; i++)
			{
				var touch = touchInput.GetTouch(i);
				var pos = touch.Position;

				if (touch.Phase == TouchPhase.Began)
				{
					// Clearing the buffer at Began makes each log hold one stroke only.
					strBuff.Length = 0;
				}
				else if (touch.Phase == TouchPhase.Ended)
				{
					Debug.Log(strBuff.ToString());
				}
				else
				{
					// Each sample is written as x, a tab, y and a percent sign.
					strBuff.Append(pos.x + "\t" + pos.y + "%");
				}
			}
		}
		else
		{
			if (UseFenladexInput)
			{
				for (int i = 0; i < touchInput.TouchCount; i++)
				{
					var touch = touchInput.GetTouch(i);
					var pos = touch.Position;
					// Screen position is used directly as world position; with several touches,
					// the last one wins.
					transform.position = pos;
				}
			}
			else
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					var touch = Input.GetTouch(i);
					var pos = touch.position;
					transform.position = pos;
				}
			}
		}
	}
}
