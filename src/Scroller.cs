/*
 * Builds a row of ground tiles along local Z and moves them forward every frame. Any tile that
 * passes LoopZ jumps back by the full length of the row, so a fixed set of tiles keeps cycling.
 */
using UnityEngine;

public class Scroller : MonoBehaviour
{
	public GameObject GroundTilePrefab;
	public float TileSize = 10;
	public float ScrollSpeed = 10;
	public int GridSize = 3;
	public float LoopZ = 200;

	private Transform[] tiles;

	private void Start()
	{
		tiles = new Transform[GridSize];
		for (int i = 0; i < GridSize; ++i)
		{
			var go = Instantiate(GroundTilePrefab);
			go.transform.SetParent(transform, false);
			// Centres the row on the origin. For example, GridSize 3 and TileSize 10 give offsets
			// -1.5, -0.5 and 0.5, which place the tiles at z -15, -5 and 5.
			var offset = i - GridSize / 2f;
			go.transform.localPosition = Vector3.forward * offset * TileSize;

			tiles[i] = go.transform;
		}
	}

	private void Update()
	{
		for (int i = 0; i < tiles.Length; ++i)
		{
			var tile = tiles[i];
			var pos = tile.localPosition;
			pos += Vector3.forward * ScrollSpeed * Time.deltaTime;
			if (pos.z > LoopZ)
			{
				// Shifting back by GridSize times TileSize, 30 with the defaults, keeps the
				// spacing between tiles unchanged.
				pos -= Vector3.forward * GridSize * TileSize;
			}
			tile.localPosition = pos;
		}
	}
}
