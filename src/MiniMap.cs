/*
 * Scrolls the map image opposite to the player's X/Z position and rotates the car marker with the
 * player's heading; world X and Z map to UI X and Y through a single scale factor.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour 
{
    public GameObject PickupIndicatorPrefab;
	public GameObject PickupZoneIndicatorPrefab;
    public RectTransform Map;
    public RectTransform CarIndicator;

    Transform player;
    float mapScale;

    void Start()
    {
        player = Dependencies.Get<Player>().transform;
        var mapCam = GameObject.FindGameObjectWithTag("MiniMapCamera").GetComponent<Camera>();

        // Map width divided by twice orthographicSize: e.g. a width of 400 and a size of 50 give 4
        // UI units per world unit.
        mapScale = Map.sizeDelta.x / mapCam.orthographicSize * 0.5f;
    }

    public GameObject CreateIndicator(Vector3 worldPos, bool isZone)
    {
        var obj = Instantiate(isZone ? PickupZoneIndicatorPrefab : PickupIndicatorPrefab);
        // Set before SetParent with worldPositionStays false, so the value becomes the local
        // offset inside Map.
        obj.transform.localPosition = new Vector2(worldPos.x * mapScale, worldPos.z * mapScale);
        obj.transform.SetParent(Map.transform,false);

        return obj;
    }

    void Update () 
    {
        var pos = player.position;
        
        Map.localPosition = new Vector2(-pos.x * mapScale, -pos.z * mapScale);
        CarIndicator.eulerAngles = new Vector3(0,0, -player.eulerAngles.y);
    }
}
