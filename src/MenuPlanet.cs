/*
 * Builds and spins the menu planet. Start places a crater for each level and several decorations
 * as rotated children, using a fixed-seed random so the layout is identical every run. While
 * IsIdle the planet turns slowly. Otherwise, once the level-select tween has finished and rotation
 * is enabled, a finger that began on the planet drags it about its Y axis, and the spin decays
 * after release. LevelCrater keeps each crater's yaw so that GotoLevelSelect can turn a chosen
 * crater to a fixed yaw.
 */
using UnityEngine;
using System;
using fenladex.input;
using DG.Tweening;

public class MenuPlanet : MonoBehaviour 
{	public GameObject[] DecorationPrefabs;
	public GameObject[] CraterPrefabs;
	[Space]

	public GameObject Ring;
	public GameObject Planet;
	public Collider PlanetCollider;
	public float IdleRotationSpeed = 5;

	[Space]
	public float CrateXOffsetAngle = 15;
	public Vector2 CraterDistanceAngle=new Vector2(8, 12);
	public float PlanetRadius=10;
	public float LevelSelectYAngle = 265;

	[Space]
	public float Dampening = 0.97f;
    public float AngularVelocityLimits=0.1f;
	public float ScrollMul=0.5f;
	public int DecorationCount = 10;

	System.Random rng;
	Camera cam;
	TouchInputV2 touchInput;
	int fingerId;
	float angularVelocity;
	float lastAngle;
	int ticksWithZeroVel;
	
	public LevelCrater[] LevelCraters
	{	get;
		private set;
	}

	Tweener tween;

	bool rotationEnabled;
	public bool RotationEnabled
	{	get {
			return(rotationEnabled);
		}

		set
		{
            // Any change releases the tracked finger and stops the spin.
            fingerId = -1;
            angularVelocity = 0;
            rotationEnabled = value;
		}

	}

	public bool IsIdle
	{	get;
		set;
	}

	
	

	void Start()
	{	IsIdle = true;
		this.rng = new System.Random(123);


        var levelMap = Dependencies.Get<LevelMap>();


		// create level crater
		LevelCraters = new LevelCrater[levelMap.LevelNames.Count];

		float angleOffset = 0;
		for (int i=0; i<LevelCraters.Length; i++)
		{
			// Each crater gets a random tilt within ±CrateXOffsetAngle and sits 8–12° (defaults)
			// of yaw after the previous one, so level i's yaw is the sum of the earlier gaps.
			var xOffset = RngRange(-CrateXOffsetAngle, CrateXOffsetAngle);
			var go = GameObject.Instantiate(CraterPrefabs[0]);
			go.transform.SetParent(transform);
			go.transform.localEulerAngles = new Vector3(xOffset, angleOffset, 0);

			var lvlCrater = new LevelCrater();
			lvlCrater.Trans = go.transform;
			lvlCrater.LevelIndex = i;
			lvlCrater.PlanetRadius = PlanetRadius;
			lvlCrater.AngleOffset = angleOffset;
			LevelCraters[i] = lvlCrater;

			angleOffset += RngRange(CraterDistanceAngle.x, CraterDistanceAngle.y);

		}

		// create decoration
		for (int i=0; i<DecorationCount; i++)
		{
			// Decorations are spaced evenly every 360/DecorationCount degrees. They are tilted
			// 1.5–3 times the crater limit (22.5–45° at default), alternately to each side, which
			// keeps them outside the crater band.
			var xOffset = RngRange(CrateXOffsetAngle*1.5f, CrateXOffsetAngle*3.0f) * (i%2==0 ? 1 : -1);
			angleOffset = (float)i/DecorationCount * 360;

			var go = GameObject.Instantiate(DecorationPrefabs[0]);
			go.transform.SetParent(transform);
			go.transform.localEulerAngles = new Vector3(xOffset, angleOffset, 0);
		}
		// Done after cloning, so the clones keep their active state.
		CraterPrefabs[0].SetActive(false);
        


		

		touchInput = Dependencies.Get<TouchInputV2>();
		cam = MainCameraTag.MainCamera;
		angularVelocity = 0;



		}

	/// <summary>
	/// Uniform in [min, max).
	/// </summary>
	float RngRange(float min, float max)
	{	float t = (float)rng.NextDouble()*(max-min);
		return(t + min);
	}

	public void GotoLevelSelect()
	{	IsIdle = false;

        var pers = Dependencies.Get<Persistent>();
        // Targets the first incomplete level, clamped to the last crater once all levels are done.
        int levelIndex = pers.LevelCompleteCount;
		if (levelIndex>=LevelCraters.Length)
			levelIndex = LevelCraters.Length-1;


		// Rotating to LevelSelectYAngle minus the crater's yaw puts that crater at
		// LevelSelectYAngle, e.g. an offset of 40 gives 225°.
		float newAngle = LevelSelectYAngle - LevelCraters[levelIndex].AngleOffset;

		tween = transform.DORotate(new Vector3(0, newAngle, 0), 3, RotateMode.Fast);
		angularVelocity = 0;
		RotationEnabled = true;
	}

	public void GotoMainMenu()
	{
		IsIdle = true;
	}

	void HandleInput()
	{
		for (int i=0; i<touchInput.TouchCount; i++)
		{
			TouchPoint pt = touchInput.GetTouch(i);

			if (pt.Phase==TouchPhase.Began)
			{
				var ray = cam.ScreenPointToRay(pt.Position);

				RaycastHit hit;
				// Only a touch that begins on the planet, within 100 units, claims the drag.
				if (PlanetCollider.Raycast(ray, out hit, 100))
				{
					fingerId = pt.FingerId;
				}
				
			}

			if (pt.FingerId==this.fingerId)
			{	
				var center = cam.WorldToScreenPoint(Planet.transform.position);
				
				var pos = pt.Position;
				
				// The finger's angle around the planet's screen centre, in radians, scaled by
				// ScrollMul.
				var angle = ScrollMul * Mathf.Atan2(pos.y - center.y, pos.x-center.x);
				
				if (pt.Phase==TouchPhase.Began)
				{
					this.ticksWithZeroVel = 0;
					this.lastAngle = angle;
				}
				
				if (pt.Phase== TouchPhase.Moved || pt.Phase == TouchPhase.Stationary)
				{
					float AngleDelta = (angle-this.lastAngle);
					
					this.angularVelocity = AngleDelta;
                    // The clamp also caps the jump of 2π times ScrollMul that atan2 makes when a
                    // drag crosses the left side of the centre.
                    this.angularVelocity = Mathf.Clamp(this.angularVelocity, -AngularVelocityLimits, AngularVelocityLimits);
				}
				
				this.lastAngle = angle;
				
				
				if (pt.Phase== TouchPhase.Ended)
				{
					this.fingerId = -1;
				}
				
				break;
			}
			
		}
	}
	
	void Update()
	{
		if (IsIdle)
		{
			 
			transform.Rotate(0, IdleRotationSpeed*Time.deltaTime, 0, Space.Self);
		}
		else if (RotationEnabled)
		{	if (tween==null || tween.IsActive())
				return;

			// Reached only once the level-select tween exists and has finished.
			HandleInput();
			if (fingerId==-1)
			{
				// After release the spin decays geometrically: at 0.97 about 16% remains after 60
				// frames.
				angularVelocity *= Dampening;
			}

			// Velocity is radians per frame, so the 0.1 limit turns the planet about 5.7° per
			// frame.
			transform.Rotate(0, Mathf.Rad2Deg * -angularVelocity, 0, Space.Self);

		}
		
		
		
		
	}
	
	
	
	


	public class LevelCrater
	{	public Transform Trans;
		public int LevelIndex;
		public float PlanetRadius;
		public float AngleOffset;

		public Vector3 WorldPos
		{
			// A point PlanetRadius along the crater's local Z. It follows the planet's rotation
			// because the craters are its children.
			get { return(Trans.TransformPoint(new Vector3(0,0,PlanetRadius))); }
		}
	}
}
