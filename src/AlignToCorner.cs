/*
 * Each frame, places this object at the chosen CameraCorners corner plus PositionOffset.
 */
using UnityEngine;

public class AlignToCorner : MonoBehaviour 
{
	public CameraCorners Corners;
	public CameraCorners.CornerType Corner;
	public Vector3 PositionOffset;

	void Start () 
	{		
	}
	
	void Update () 
	{
		transform.position = Corners.GetCorner(Corner) + PositionOffset;
	}
}
