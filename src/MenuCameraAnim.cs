/*
 * Moves the menu camera rig between fixed poses. Each KeyframedTransform child holds a list of
 * positions, and a pose index picks the same entry in all of them: 0 main menu, 1 level select, 2
 * intro, 3 about and pub, 4 vehicles, as called here. Moves are DOTween tweens lasting Duration
 * times a scale, and several also tween the field of view toward its starting value or FovTarget.
 */
using UnityEngine;
using DG.Tweening;

public class MenuCameraAnim : MonoBehaviour 
{	public Camera Cam;
	public Transform CamTarget;

	public float FovTarget=30;
	public float Duration = 5.0f;
	public float CraterDuration=1.5f;

	[InspectorButton("GotoIntroImmediate")] public bool GotoIntroIB;
	[InspectorButton("GotoMainMenuImmediate")] public bool GotoMainMenuIB;
	[InspectorButton("GotoLevelSelectImmediate")] public bool GotoLevelSelectIB;
	[InspectorButton("GotoAchievementsImmediate")] public bool GotoAchievementsIB;

	[InspectorButton("GotoVehiclesImmediate")] public bool GotoVehiclesIB;

	float fovOrg;
	KeyframedTransform[] keyFramedTrans;



	void Start()
	{
		// Captured once so that later moves can restore the starting field of view.
		fovOrg = Cam.fieldOfView;

		keyFramedTrans = GetComponentsInChildren<KeyframedTransform>();

		GotoIntroImmediate();
		// Snaps to the intro pose, then glides to the main menu over 2.5 s at the default
		// Duration.
		GotoMainMenu(0.5f);
		
	}

	/// <summary>
	/// Re-gathers the children itself instead of relying on the array filled in Start.
	/// </summary>
	void GotoImmediate(int index)
	{	keyFramedTrans = GetComponentsInChildren<KeyframedTransform>();

		foreach (var kft in keyFramedTrans)
		{
			kft.transform.position = kft.Keyframes[index].Pos;
		}
	}

	void GotoIntroImmediate()
	{
		GotoImmediate(2);
	}

	void GotoMainMenuImmediate()
	{
		GotoImmediate(0);
	}

	void GotoLevelSelectImmediate()
	{
		GotoImmediate(1);
	}


	void GotoAchievementsImmediate()
	{
		GotoImmediate(3);
	}


	void GotoVehiclesImmediate()
	{
		GotoImmediate(4);
	}



	void Goto(int index, float durationScale)
	{

		foreach (var kft in keyFramedTrans)
		{
			// Each child tweens separately with OutCubic, e.g. scale 0.3 with Duration 5 takes 1.5
			// s.
			kft.transform.DOMove(kft.Keyframes[index].Pos, Duration*durationScale).SetEase(Ease.OutCubic);
		}
	}

	public void GotoAbout()
	{
		Goto(3, 0.3f);
	}

	public void GotoPub(int index=3, float durationScale=0.3f)
	{
		Goto(index, durationScale);
		DOTween.To(
			delegate() { return Cam.fieldOfView; }, 
			delegate(float x) { Cam.fieldOfView = x; }, 
			fovOrg, 
			Duration*durationScale).SetEase(Ease.InOutCubic);
	}

	public void GotoLevelSelect(float durationScale=1)
	{
		Goto(1, durationScale);
		

		DOTween.To(
			delegate() { return Cam.fieldOfView; }, 
			delegate(float x) { Cam.fieldOfView = x; }, 
			FovTarget, 
			Duration*durationScale).SetEase(Ease.InOutCubic);
	}

	public void GotoMainMenu(float durationScale=1)
	{
		Goto(0, durationScale);

		DOTween.To(
			delegate() { return Cam.fieldOfView; }, 
			delegate(float x) { Cam.fieldOfView = x; }, 
			fovOrg, 
			Duration*durationScale).SetEase(Ease.InOutCubic);
	}

	public void GotoCrater(MenuPlanet.LevelCrater crater, float approachFraction)
	{
		var targetPos = crater.WorldPos;

		// The hover point sits above the crater, along the camera's up, at half the current
		// camera-to-crater distance. approachFraction sets how far toward it the camera goes, e.g.
		// 0.33 of the way.
		var heightAboveTarget = (targetPos- Cam.transform.position).magnitude*0.5f;

		var aboveTarget = targetPos + Cam.transform.up*heightAboveTarget;
		var camPos = Vector3.Lerp(Cam.transform.position, aboveTarget, approachFraction);

		Cam.transform.DOMove(camPos, CraterDuration);
		CamTarget.DOMove(targetPos, CraterDuration);
	}
}
