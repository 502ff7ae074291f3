/*
 * Scatters decoration instances over a square tile. The first ReGenHeight call creates them, and
 * each call gives them new random positions within ±Size/2 on the local XZ plane, plus a new yaw
 * and scale, using a per-tile seeded generator.
 */
using UnityEngine;
using System;

public class GroundTile : MonoBehaviour {
    /// <summary>
    /// Shared by all tiles, so each tile's generator gets a distinct seed in creation order.
    /// </summary>
    static int seedIncr = 1;

	public GameObject[] SmallDecorationPrefabs;
	public int DecorationCount = 10;

	public float Size = 140;

	Transform[] decorations;
    System.Random rng;

    void Start() {
				
	}

	void Init() {
		decorations = new Transform[DecorationCount];
        rng = new System.Random(seedIncr++);
		for ( int i=0; i<DecorationCount; i++ ) {
			// Prefab choice uses Unity's global random, not the seeded one. At least one prefab is
			// needed when DecorationCount is above zero.
			decorations[i] = Instantiate(SmallDecorationPrefabs[UnityEngine.Random.Range(0, SmallDecorationPrefabs.Length)]).transform;
			decorations[i].SetParent(transform, false);
		}
	}

    float RngRange(System.Random rng, float min, float max) {
        // NextDouble is in [0,1), so results fall in [min,max); scale, for example, falls in
        // [0.7,1.3).
        var r = (float)rng.NextDouble() * (max - min);
        return min + r;
    }

	public void ReGenHeight() {
		if ( decorations == null ) {
			Init();
		}

        float halfSize = Size / 2;
		for ( int i=0; i<decorations.Length; i++ ) {
			var decoration = decorations[i];
            decoration.localPosition = new Vector3(RngRange(rng, -halfSize, halfSize), 0, RngRange(rng, -halfSize, halfSize));
			decoration.eulerAngles = new Vector3(0, RngRange(rng, 0, 360), 0);
			decoration.localScale = Vector3.one * RngRange(rng, 0.7f, 1.3f);
		}
	}
}
