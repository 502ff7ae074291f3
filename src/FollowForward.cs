/*
 * Points this object along the target's forward each frame, optionally reversed.
 */
using UnityEngine;

public class FollowForward : MonoBehaviour 
{
	public Transform Target;

	public bool Reverse;

	void Update () 
	{
		transform.forward = Reverse ? -Target.forward : Target.forward;
	}
}
