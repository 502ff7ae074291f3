/*
 * Highlights the pickup arrows of the HUD indicators. It passes the first two arrows' positions to
 * the background material as focus points, places a highlight over each arrow, then blinks all
 * highlights forever.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialPickupStep : MonoBehaviour {

    public GameObject IndicatorHighlightPrefab;
    public Material   BgMaterial;
    
    private Rect size;

    private GameObject[] highlights;

    IEnumerator Start()
    {
        var poii = Dependencies.Get<Hud>().gameObject.GetComponentInChildren<PointsOfInterestIndicators>();

        size = poii.GetComponent<RectTransform>().rect;

        var inds = poii.PickupsObjs;

        if(inds.Count > 0) SetVec("_FocusPointA", inds[0], Vector2.zero);
        if(inds.Count > 1) SetVec("_FocusPointB", inds[1], Vector2.zero);

        highlights = new GameObject[inds.Count];

        for(int i = 0; i < inds.Count; i++)
        {
            GameObject obj = Instantiate(IndicatorHighlightPrefab);
            obj.transform.SetParent(transform, false);
            // Placed once, so highlights do not follow later arrow movement.
            obj.transform.position = inds[i].DirectionIndicator.position;
            highlights[i] = obj;
        }

        // Toggles every 20 rendered frames, so the blink rate follows the frame rate.
        while(true)
        {
            for(int i = 0; i < 20; i++)
            {
                yield return null;
            }

            for(int i = 0; i < highlights.Length; i++)
            {
                highlights[i].SetActive(!highlights[i].activeSelf);
            }
            
        }
    }

    private void SetVec(string id, PointsOfInterestIndicators.PositionData positionData, Vector2 offset)
    {
        Vector4 vec = BgMaterial.GetVector(id);

        Vector3 pos = positionData.DirectionIndicator.localPosition;
        // Turns a centre-relative local position into 0 to 1 coordinates, so x 240 in a 1000-wide
        // rect gives 0.74; z and w keep their material values.
        pos.x /= size.width;
        pos.y /= size.height;

        pos.x += 0.5f;
        pos.y += 0.5f;

        vec.x = pos.x + offset.x;
        vec.y = pos.y + offset.y;

        BgMaterial.SetVector(id, vec);
    }
}
