/*
 * Drives the level-selection overlay on the menu planet. It spawns a button for each crater, pins
 * every button to its crater's on-screen spot each frame, and zooms the camera into a crater when
 * an unlocked level is tapped. Start runs as a coroutine: it wires Start and Cancel, plays the
 * opening exit transition, then spawns buttons with delays. All click handlers are gated by
 * isChangingState, which is held for the whole of each ChangeState run, and by hasTouchMoved,
 * which Update recomputes each frame. On a first play only level 0 is spawned, and it loads by
 * itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using fenladex.input;
using DG.Tweening;

public class LevelSelectionPanel: MonoBehaviour
{	public GameObject LevelBtnPrefab;
    public MenuPlanet Planet { get; set; }
    public MenuCameraAnim CameraAnim { get; set;}
	public float BtnDelay=5.0f;
	public float BtnDelayFirstPlay=1.0f;
	public Button CloseBtn;
	public Button CancelBtn;
	public Button StartBtn;


	MenuPlanet.LevelCrater[] craters;
	GameObject[] levelBtns;
	Camera mainCam;
	RectTransform rectTrans;
	LevelButton selectedBtn;
	bool isChangingState;
	bool hasTouchMoved;
	TouchInputV2 input;

	IEnumerator Start()
	{
		StartBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN, true);
		CancelBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN, true);
		CloseBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN, true);

		input = Dependencies.Get<TouchInputV2>();
		var levels = Dependencies.Get<LevelMap>();
		var pers = Dependencies.Get<Persistent>();
		// With no completed level the player gets no choice: the three panel buttons are hidden
		// and the first level starts automatically below.
		bool allowLevelSelection = pers.LevelCompleteCount>0;
		float btnDelay = allowLevelSelection ? BtnDelay : BtnDelayFirstPlay;
		if (allowLevelSelection)
		{
			StartBtn.onClick.AddListener(() => {
				if (isChangingState)
					return;

				if (selectedBtn != null && selectedBtn.CurrentlySelected)
				{
					LoadLevel(selectedBtn.LevelName);
				}
			});

			CancelBtn.onClick.AddListener(() => {
				if (isChangingState)
					return;
				StartCoroutine(ChangeState(false));
			});
		}
		else
		{
			StartBtn.gameObject.SetActive(false);
			CancelBtn.gameObject.SetActive(false);
			CloseBtn.gameObject.SetActive(false);

		}



		craters = Planet.LevelCraters;
		levelBtns = new GameObject[craters.Length];
		mainCam = MainCameraTag.MainCamera;
		rectTrans = GetComponent<RectTransform>();
		
		// delayMul 2 stretches the wait before the Close animation and planet rotation resume to 2
		// s.
		StartCoroutine(ChangeState(false, 2));


		yield return new WaitForSeconds(btnDelay);
			// Level i is unlocked only if every earlier level has a saved result. The flag flips
			// after the first button without a result, so results for levels 0 and 1 but not 2
			// unlock 0 to 2 and lock 3 onward.
			bool unlocked = true; // the first always is

		// spawn level buttons
		for (int i=0; i<craters.Length; i++)
		{
			var levelName = levels.GetLevelName(i);
			var levelRes = pers.SavedData.GetResult(levelName);

			var go = Instantiate(LevelBtnPrefab);
			go.transform.SetParent(transform, false);
			// Earlier siblings are drawn first, so the new button renders beneath the children
			// already under this panel. It is parked far off-screen until LateUpdate places it.
			go.transform.SetAsFirstSibling();
			go.transform.localPosition = new Vector3(10000, 0, 0);

			var lvlBtn = go.GetComponent<LevelButton>();
			lvlBtn.SetData(i, levelName, levelRes, unlocked);
			lvlBtn.Crater = craters[i];
			levelBtns[i] = go;

			if (levelRes==null)
			{
				unlocked = false;
				
			}

			// Only buttons near the player's progress are staggered: with 10 levels complete, 0
			// through 7 appear at once and 8 onward appear 0.05 s apart.
			if (i>pers.LevelCompleteCount-3)
				yield return new WaitForSeconds(0.05f);

			// A first play stops after level 0, so the remaining levelBtns entries stay null.
			if (!allowLevelSelection)
				break;
		}
		
		if (allowLevelSelection)
		{
			for (int i=0; i<craters.Length; i++)
			{
				var lvlBtn = levelBtns[i].GetComponent<LevelButton>();
				AddButtonListener(lvlBtn);
			}
		}
		else
		{
			yield return new WaitForSeconds(0.7f);
			
			LoadLevel(levels.LevelNames[0]);


		}

	}

	void LoadLevel(string levelName)
	{
		var lvlMap = Dependencies.Get<LevelMap>();
		lvlMap.LoadLevel(levelName);
	}


	void AddButtonListener(LevelButton lvlBtn)
	{
		lvlBtn.GetComponentInChildren<Button>().onClick.AddListener(() => {
			// Taps are ignored during a transition, or when a finger has dragged more than half an
			// inch, so that spinning the planet does not pick a crater.
			if (isChangingState || hasTouchMoved)
				return;

			// Holding G lets a locked level be chosen too.
			if (!lvlBtn.Unlocked && !Input.GetKey(KeyCode.G))
				return;


			if (selectedBtn == null)
			{
				ZoomIntoCrater(lvlBtn);
			}

		});	
	}

	void Update()
	{
		hasTouchMoved = false;

		for (int i=0; i<input.TouchCount; i++)
		{
			var p = input.GetTouch(i);
			// Screen.dpi*0.5 is half an inch in pixels, e.g. 160 px at 320 dpi.
			if ((p.StartedPos-p.Position).magnitude > Screen.dpi*0.5f)
			{
				hasTouchMoved = true;
			}
		}
	}

	/// <summary>
	/// In this code IN is the direction used for hiding, since HideButtons passes IN when hide is
	/// true. Moving in hides Close, then reveals Start and, 0.2 s later, Cancel. Moving out returns
	/// the camera from any selected crater, hides Start and Cancel, and after 1 s times delayMul
	/// shows Close and lets the planet spin.
	/// </summary>
	IEnumerator ChangeState(bool moveIn, float delayMul=1.0f)
	{	isChangingState = true;

		if (moveIn)
		{
			// The setter also drops the held finger and zeroes the spin, so the planet stays still
			// while zoomed in.
			Planet.RotationEnabled = false;
		
			CloseBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN);


			yield return new WaitForSeconds(0.5f);

			StartBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.OUT);
			yield return new WaitForSeconds(0.2f);
			CancelBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.OUT);
		}
		else
		{
			if (selectedBtn != null)
			{
				CameraAnim.GotoLevelSelect(0.3f);
				selectedBtn.CurrentlySelected = false;
				// The selected button was never hidden, so it is left out of the reveal.
				HideButtons(false, exceptGo:selectedBtn.gameObject);
			}
			selectedBtn = null;

			StartBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN);
			CancelBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.IN);
			yield return new WaitForSeconds(1.0f*delayMul);
			CloseBtn.GetComponent<fenladex.gui.Anim>().StartAnim(fenladex.gui.Anim.InOut.OUT);
			Planet.RotationEnabled = true;
		}


		isChangingState = false;
	}

	void ZoomIntoCrater(LevelButton btn)
	{
		Dependencies.Get<AudioPlayer>().Play(AudioPlayer.ID.Button, volume: -1.0f);

		// The coroutine runs up to its first yield immediately, so isChangingState is already true
		// for the lines below.
		StartCoroutine(ChangeState(true));
		

		CameraAnim.GotoCrater(btn.Crater, 0.33f);
		selectedBtn = btn;
		HideButtons(true,  btn.gameObject);
		btn.CurrentlySelected = true;



		
	}

	void HideButtons(bool hide, GameObject exceptGo=null)
	{
		for (int i=0; i<levelBtns.Length; i++)
		{

			var go = levelBtns[i];
			if (go==exceptGo)
				continue;

			go.GetComponent<fenladex.gui.Anim>().StartAnim(hide ? fenladex.gui.Anim.InOut.IN : fenladex.gui.Anim.InOut.OUT);
		}
	}


	void LateUpdate()
	{
		Vector2 halfSize = rectTrans.rect.size/2;

		for (int i=0; i<craters.Length; i++)
		{
			var crater = craters[i];
			GameObject btn = levelBtns[i];
			// Null until spawned, and past level 0 it stays null on a first play.
			if (btn==null)
				continue;
			
			// Viewport space runs 0..1 across the screen. After subtracting 0.5 the centre is 0
			// and the edges are ±0.5, so the ±0.6 test keeps buttons slightly past the edge
			// active.
			var pos = mainCam.WorldToViewportPoint(crater.WorldPos);
			pos.x -= 0.5f;
			pos.y -= 0.5f;
			pos.z = 0;

			if (Mathf.Abs(pos.x)<0.6f && Mathf.Abs(pos.y)<0.6f)
			{
				btn.SetActive(true);

				// Fades toward the sides: alpha is 1.5 at the centre, 1 at |x|≈0.17 and 0 at the
				// screen edge (|x|=0.5).
				btn.GetComponent<CanvasGroup>().alpha = 1.5f - Mathf.Abs(pos.x)*3.0f;
				var localPos = pos;
				// Converts to panel units, e.g. x=0.25 on an 800-wide rect becomes 200 right of
				// centre.
				localPos.x *= halfSize.x*2.0f;
				localPos.y *= halfSize.y*2.0f;

				btn.transform.localPosition = localPos;
			}
			else
			{
				btn.SetActive(false);

			}
		}

	}



}
