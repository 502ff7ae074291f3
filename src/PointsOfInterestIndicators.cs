/*
 * Keeps an on-screen arrow and a minimap marker for each pickup, and for the pickup zone once all
 * pickups are collected, and points each arrow toward its target every frame. Start builds the
 * list, Update drops entries whose target is gone, repositions the rest and pulses them every
 * BlinkInterval seconds, and PositionIndicator places an arrow on a circle or on the HUD edges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class PointsOfInterestIndicators : MonoBehaviour, IMeventListener<Mevent> 
{
    public float 	EdgeMargs 		= 20;

    public float    BlinkInterval   = 5.0f;
	public float    BlinkDuration   = 0.33f;

    [Space]

	public bool  UseCircle      = true;
	public float CircleRadius   = 300;

    public MiniMap MiniMap;

	public GameObject IndicatorPrefab;
	public GameObject IndicatorZonePrefab;

    private Transform   playerTrans;
    private PickupZone  pickupZone;
    private Vector2     hudSize;

    private float 		blinkTime;

    private Camera        mainCam;
    private RectTransform rectTrans;

    private List<PositionData> pickups;
    public List<PositionData> PickupsObjs { get { return pickups; } }

    public class PositionData
    {
        public Transform Trans;
        public Transform DirectionIndicator;
        public GameObject MiniMapIndicator;
    }

    private IEnumerator Start()
    {
        MeventDispatcher<Mevent>.Instance.AddListener(this);

        blinkTime = BlinkInterval;

        pickups = new List<PositionData>();

        playerTrans = Dependencies.Get<Player>().transform;
        pickupZone =  Dependencies.Get<PickupZone>();

        mainCam = MainCameraTag.MainCamera;

        rectTrans = GetComponent<RectTransform>();

        // Waits one frame so the pickups are read after this frame's other Start calls.
        yield return null;

		PickupManager pickupMan = Dependencies.Get<PickupManager>();

        foreach(var pickup in pickupMan.Pickups)
        {
            GameObject obj = Instantiate(IndicatorPrefab);
            obj.transform.SetParent(transform, false);

            var data = new PositionData();
            data.Trans = pickup.transform;
            data.DirectionIndicator = obj.transform;
            data.MiniMapIndicator = MiniMap.CreateIndicator(pickup.transform.position, false);

            pickups.Add(data);
        }
    }

    private void Update()
    {            
        blinkTime -= Time.deltaTime;         

        Vector3 playerPos = playerTrans.position;

        // Usable half-extent of the HUD: a 1000 by 600 rect with margin 20 gives 480 by 280.
        hudSize = rectTrans.rect.size / 2f;
        hudSize.x -= EdgeMargs;
        hudSize.y -= EdgeMargs;

		// Iterates backwards so RemoveAt does not skip the next entry.
		for(int i = pickups.Count - 1; i >= 0; i--)
		{
            var data = pickups[i];

            // A destroyed target compares equal to null, so its arrow and marker are destroyed
            // too.
            if (data.Trans == null) 
            {
                if(data.DirectionIndicator != null) Destroy(data.DirectionIndicator.gameObject);
                if(data.MiniMapIndicator != null) Destroy(data.MiniMapIndicator);

                pickups.RemoveAt(i);

                continue;
            }

			PositionIndicator(data.Trans, data.DirectionIndicator, playerPos);

            // Pulse: jump to 1.5 scale, then ease back to 1 over BlinkDuration.
            if(blinkTime < 0) 
            {
                data.DirectionIndicator.localScale = Vector3.one * 1.5f;
                data.DirectionIndicator.DOScale(Vector3.one, BlinkDuration).SetEase(Ease.OutSine);
            }
        }

        // Reset after the loop so all indicators pulse in the same frame.
        if(blinkTime < 0) blinkTime = BlinkInterval;
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this); 
    }

    public void OnMevent(Mevent mevent)
    {
        // Adds the pickup zone as another target, which Update then tracks like a pickup.
        if(mevent.Type == Mevent.MeventType.AllPickupsCollected)
        {
            GameObject obj = Instantiate(IndicatorZonePrefab);
            obj.transform.SetParent(transform, false);

            var data = new PositionData();
            data.Trans = pickupZone.transform;
            data.DirectionIndicator = obj.transform;
            data.MiniMapIndicator = MiniMap.CreateIndicator(pickupZone.transform.position, true);

            pickups.Add(data);
        }
    }

	void PositionIndicator(Transform pickupTrans, Transform indicator, Vector3 playerPos)
	{
		Vector3 screenPos = mainCam.WorldToViewportPoint(pickupTrans.position);
		// Makes the screen centre the origin, with each axis spanning -0.5 to 0.5 while on screen.
		screenPos.x -= 0.5f;
        screenPos.y -= 0.5f;

		// Behind the camera the projection is mirrored, so flipping makes the arrow point toward
		// the target instead of away.
		if (screenPos.z < 0)
		{
			screenPos.x = -screenPos.x;
			screenPos.y = -screenPos.y;
		}
		screenPos.z = 0;

		Vector3 finalPosIndicator = screenPos;
		// With hudSize 480 by 280, an offset of (0.25, 0) becomes (240, 0).
		finalPosIndicator.x *= hudSize.x * 2;
		finalPosIndicator.y *= hudSize.y * 2;

		if(UseCircle)	// rounded
		{
			// Targets inside the circle are moved far away to hide them; others sit on the circle,
			// so (240, 0) with radius 300 is hidden.
			if(finalPosIndicator.sqrMagnitude < CircleRadius*CircleRadius)
			{
				indicator.localPosition = Vector3.one * 10000; // far away if not showing
			}
			else
			{
				indicator.localPosition = finalPosIndicator.normalized * CircleRadius;
			}
		}
        else if(Mathf.Abs(screenPos.x) < 0.5f && Mathf.Abs(screenPos.y) < 0.5f)
        {
			// 0.1225 is 0.35 squared, so on-screen targets within 0.35 of the centre are hidden.
			if(screenPos.sqrMagnitude < 0.1225f)
			{
				indicator.localPosition = Vector3.one * 10000; // far away if not showing
			}
			else
			{
				indicator.localPosition = finalPosIndicator;
			}
        }
		else // edge collision
		{
			var centerA = new Vector2(0, 0);
			var targetA = new Vector2(finalPosIndicator.x, finalPosIndicator.y);
			
			var rightEdgeB = new Vector2(hudSize.x, -1);
			var rightEdgeC = new Vector2(hudSize.x,  1);
			
			var leftEdgeB  = new Vector2(-hudSize.x, -1);
			var leftEdgeC  = new Vector2(-hudSize.x,  1);

			var topEdgeB   = new Vector2(-1, hudSize.y);
			var topEdgeC   = new Vector2( 1, hudSize.y);
			
			var bottomEdgeB = new Vector2(-1, -hudSize.y);
			var bottomEdgeC = new Vector2( 1, -hudSize.y);

			// Candidates start far away so an untested axis, such as x exactly 0, never wins the
			// choice below.
			var posH = new Vector2(10000, 10000);
            var posV = new Vector2(10000, 10000);
			
			if(finalPosIndicator.x > 0)
			{
				LineIntersectionPoint(centerA, targetA, rightEdgeB, rightEdgeC, ref posH);
			}
			else if(finalPosIndicator.x < 0)
			{
				LineIntersectionPoint(centerA, targetA, leftEdgeB, leftEdgeC, ref posH);
			}
			
			if(finalPosIndicator.y > 0)
			{
				LineIntersectionPoint(centerA, targetA, topEdgeB, topEdgeC, ref posV);
			}
			else if(finalPosIndicator.y < 0)
			{
				LineIntersectionPoint(centerA, targetA, bottomEdgeB, bottomEdgeC, ref posV);
			}			

			indicator.localPosition = posH.sqrMagnitude < posV.sqrMagnitude ? posH : posV;
		}

		// Subtracting 90 degrees makes zero rotation point up; a target to the right gives a
		// rotation of -90.
		float angle = Mathf.Atan2(finalPosIndicator.y, finalPosIndicator.x);       
		indicator.localEulerAngles = new Vector3(0, 0, angle * Mathf.Rad2Deg - 90);
	}
}
