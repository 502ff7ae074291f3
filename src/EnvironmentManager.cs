/*
 * Keeps a square grid of ground tiles around the player so the ground seems endless. On start it
 * lays TileGridSize×TileGridSize tiles around the player spawn point. Each physics step it moves a
 * tile that has fallen too far behind the player's direction of travel to the far side of the grid
 * and regenerates its decorations.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentManager : MonoBehaviour {
	public List<GameObject> ObstaclePrefabs;

	public GameObject GroundTilePrefab;
	public float TileSize = 10;
	public int TileGridSize = 3;

	GroundTile[] groundTiles;

	Player player;
	Rigidbody playerBody;

	void Start() {
		groundTiles = new GroundTile[TileGridSize*TileGridSize];
		player = Dependencies.Get<Player>();
		playerBody = player.GetComponent<Rigidbody>();
		
		Vector3 playerStart = Dependencies.Get<PlayerSpawn>().transform.position;
		playerStart.y = 0;
		
		int i=0;
		for ( int x=0; x<TileGridSize; x++ ) {
			for ( int y=0; y<TileGridSize; y++ ) {
				var go = Instantiate(GroundTilePrefab);
				// Offsets use integer division, so a grid of 3 gives steps of -1, 0 and 1 (-10, 0
				// and 10 with TileSize 10), while a grid of 4 gives -2 to 1. Parenting with
				// worldPositionStays false keeps this value as the local position.
				go.transform.position = playerStart + new Vector3((x-TileGridSize/2)*TileSize, 0, (y-TileGridSize/2)*TileSize);
				go.transform.SetParent(transform, false);
				go.GetComponent<GroundTile>().ReGenHeight();
				groundTiles[i++] = go.GetComponent<GroundTile>();
			}
		}
	}

	void FixedUpdate() {
		// Nothing is recycled while the player object is inactive.
		if ( playerBody.gameObject.activeSelf == false ) {
			return;
		}
		var bodyVel = playerBody.velocity;
		var bodyPos = playerBody.position;
		// A tile is recycled once it is more than 1.33 tiles behind the player on an axis. For
		// example, with the player at x=20 moving +x, a tile at x=5 is below 6.7, so it jumps 30
		// units to x=35.
		float range = (TileSize*1.33f);
		for ( int i=0; i<groundTiles.Length; i++ ) {
			var gt = groundTiles[i];
			bool moved = false;
			if ( bodyVel.x > 0 ) {
				if ( gt.transform.position.x < bodyPos.x - range ) {
					gt.transform.position += new Vector3(TileSize*TileGridSize, 0, 0);
					gt.ReGenHeight();
					moved = true;
				}
			}
			if ( bodyVel.x < 0 ) {
				if ( gt.transform.position.x > bodyPos.x + range ) {
					gt.transform.position -= new Vector3(TileSize*TileGridSize, 0, 0);
					gt.ReGenHeight();
					moved = true;
				}
			}
				
			if ( bodyVel.z > 0 ) {
				if ( gt.transform.position.z < bodyPos.z - range ) {
					gt.transform.position += new Vector3(0, 0, TileSize*TileGridSize);
					gt.ReGenHeight();
					moved = true;
				}
			}
			if ( bodyVel.z < 0 ) {
				if ( gt.transform.position.z > bodyPos.z + range ) {
					gt.transform.position -= new Vector3(0, 0, TileSize*TileGridSize);
					gt.ReGenHeight();
					moved = true;
				}
			}
			// At most one tile is moved per physics step.
			if ( moved ) {
				break;
			}
		}
	}
}
