/*
 * Component with no members; it adds only its own presence to a GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BannerArea : MonoBehaviour {
}
