/*
 * Declares structure types and a serializable map from each type to a GameObject.
 */
using System;
using UnityEngine;
using fenladex;

public class StructureBuilder : MonoBehaviour {

}

public enum StructureType {
	Unknown,
	HorizontalWall,
	VerticalWall
}
[Serializable]
public class StructureMap : ObjectMap<StructureType, GameObject> {

}
