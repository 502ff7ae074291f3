/*
 * Holds two lists of rock prefabs, one for medium rocks and one for large rocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class RockMap : MonoBehaviour {
	public List<GameObject> MediumRocks;
	public List<GameObject> LargeRocks;
}
