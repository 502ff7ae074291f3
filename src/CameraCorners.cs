/*
 * Computes the world positions of this camera's four viewport corners at ZDistance in front of it,
 * for scripts such as AlignToCorner to anchor to. It also draws the left and right edges as debug
 * lines each frame.
 */
using UnityEngine;

public class CameraCorners : MonoBehaviour 
{
	public enum CornerType 
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRigh,
	}

	public Vector3 GetCorner(CornerType corner)
	{
		if(corner == CornerType.TopLeft)
			return TopLeft;

		if(corner == CornerType.TopRight)
			return TopRight;

		if(corner == CornerType.BottomLeft)
			return BottomLeft;

		// Any value other than the first three, including BottomRigh, yields BottomRight.
		return BottomRight;
	}

	public float ZDistance = 10;

	public Vector3 TopLeft		{ get { return cam.ViewportToWorldPoint (new Vector3 (0, 1, ZDistance)); } }
	public Vector3 TopRight 	{ get { return cam.ViewportToWorldPoint (new Vector3 (1, 1, ZDistance)); } }
	public Vector3 BottomLeft	{ get { return cam.ViewportToWorldPoint (new Vector3 (0, 0, ZDistance)); } }
	public Vector3 BottomRight	{ get { return cam.ViewportToWorldPoint (new Vector3 (1, 0, ZDistance)); } }
	
	private Camera cam;


	void Awake () 
	{
		cam = GetComponent<Camera>();
	}
	
	void Update () 
	{
		Debug.DrawLine(TopLeft, BottomLeft);
		Debug.DrawLine(TopRight, BottomRight);					
	}
}
