/*
 * Edit-mode component that holds settings for rocks in a rectangular area: its size, a rock count,
 * an obstacle mask and a line colour.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RockRect : MonoBehaviour {
	public LayerMask ObstacleMask;
	public bool SpawnLargeRocks;

	const float checkRadius = 15.0f;

	public Vector2 SizeOfArea = new Vector2(100, 100);
	public int RockCount = 10;
	public Color LineColor = Color.red;
}
