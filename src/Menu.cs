/*
 * Runs the main menu. Each menu button is routed to OnButton, which opens one sub-panel prefab at
 * a time, moves the camera and planet, switches scene, or hands off to a store page or the social
 * service. While a sub-panel exists, the menu buttons and HideObjects are hidden. Update notices
 * when the panel has been destroyed and restores the menu, moving the planet back only if level
 * select moved it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Menu : MonoBehaviour 
{	[Header("Button refs")]
	public Button LevelSelectBtn;
	public Button AchievementsBtn;
	public Button SettingsBtn;
	public Button VehiclesBtn;
	public Button MoreGamesBtn;
	public Button AboutBtn;
	public Button SocialBtn;

	[Header("Prefabs")]
	public GameObject LevelSelectionPanel;
	public GameObject AboutPanel;
	public GameObject AchievementsPanel;
	public GameObject SettingsPanel;
	public GameObject VehiclesPanel;

	[Header("Other")]
	public List<GameObject> HideObjects;
	public Sprite GooglePlayServicesSprite;
	

	[Header("Scene")]
	public MenuCameraAnim CameraAnim;
    public MenuPlanet Planet;

	List<Button> menuBtns;
	GameObject subPanel;
	bool subPanelWasOpen;
	bool planetHasMoved;
	



	void Awake()
	{
	}

	void Start()
	{	Time.timeScale=1;

		menuBtns = new List<Button>{LevelSelectBtn, SettingsBtn, VehiclesBtn, AchievementsBtn, MoreGamesBtn, AboutBtn, SocialBtn};
		
		SocialBtn.image.sprite = GooglePlayServicesSprite;
		
		// Walking backwards keeps indices valid during removal. Missing or inactive buttons are
		// dropped so that HideBtns never reactivates them.
		for (int i=menuBtns.Count-1; i>=0; i--)
		{
			// Declared inside the loop body, so each listener captures its own button.
			var btnRef = menuBtns[i];
			if (btnRef==null || !btnRef.gameObject.activeSelf)
			{
				menuBtns.RemoveAt(i);
				continue;
			}

			btnRef.onClick.AddListener(() => OnButton(btnRef));
		}

        Dependencies.Get<TrackingWrapper>().LogScreen(ScreenId.Menu);
	}


	IEnumerator OpenVehicles()
	{
		yield return new WaitForSeconds(2.0f);
		var loader= Dependencies.Get<SceneLoader>();
		loader.LoadScene(SceneLoader.SceneName.Vehicles);
	}

	void OnButton(Button btn)
	{
		if (btn==LevelSelectBtn)
		{
			CameraAnim.GotoLevelSelect();
			Planet.GotoLevelSelect();
			planetHasMoved = true;
			
			// Start on the new panel runs later, so Planet and CameraAnim are set before it reads
			// them.
			var go = OpenSubPanel(LevelSelectionPanel);
			go.GetComponent<LevelSelectionPanel>().Planet = Planet;
			go.GetComponent<LevelSelectionPanel>().CameraAnim = CameraAnim;
		}
		else if (btn==SettingsBtn)
		{	OpenSubPanel(SettingsPanel);
			CameraAnim.GotoPub();
		}
		else if (btn==VehiclesBtn)
		{
			HideBtns(true);
			// Tweens to keyframe 4 over Duration*0.6, e.g. 3 s at the default Duration, while the
			// scene loads after 2 s.
			CameraAnim.GotoPub(4, 0.6f);
			StartCoroutine(OpenVehicles());
		}
		else if (btn==AboutBtn)
		{	OpenSubPanel(AboutPanel);
			CameraAnim.GotoAbout();
		}
		else if (btn==AchievementsBtn)
		{	OpenSubPanel(AchievementsPanel);
			CameraAnim.GotoPub();
		}
		else if (btn==MoreGamesBtn)
		{	string url = "http://publisher.example";
			if (Application.platform==RuntimePlatform.Android)
				url = "http://play.google.com/store/search?q=pub:Sample Publisher";
			else if (Application.platform==RuntimePlatform.IPhonePlayer)
				url= "http://appstore.com/samplepublisher";
			
			Application.OpenURL(url);
		}
		else if (btn==SocialBtn)
		{
			if (!Social.localUser.authenticated)
			{
				var swrapper = Dependencies.Get<SocialWrapper>();
				swrapper.Authenticate();
			}
			else
				Social.ShowAchievementsUI();
		}
		
	}

	GameObject OpenSubPanel(GameObject prefab)
	{
		// Only one sub-panel exists at a time; opening another destroys the current one.
		if (subPanel!=null)
			Destroy(subPanel);

		subPanel = Instantiate(prefab);
		subPanel.transform.SetParent(transform, false);
		subPanelWasOpen = true;
		HideBtns(true);
		return(subPanel);
	}
	/// <summary>
	/// The camera return takes full duration when the planet also moves back, and half duration
	/// otherwise.
	/// </summary>
	void MaybeMovePlanet()
	{	CameraAnim.GotoMainMenu( planetHasMoved ? 1 : 0.5f);
		
		if (planetHasMoved)
		{	Planet.GotoMainMenu();
			planetHasMoved = false;
		}
	}

	/// <summary>
	/// Escape quits only when no sub-panel is open. A destroyed panel compares equal to null, so
	/// the restore block runs once after a panel closes itself.
	/// </summary>
	void Update()
	{	if (Input.GetKeyDown(KeyCode.Escape) && subPanel==null)
			Application.Quit();

		if (subPanelWasOpen && subPanel==null)
		{	MaybeMovePlanet();
			subPanelWasOpen = false;
			HideBtns(false);
		}
	}

	void HideBtns(bool hide)
	{
		foreach (var btn in menuBtns)
		{	if (btn==null)
				continue;

            btn.gameObject.SetActive(true);
			btn.GetComponent<fenladex.gui.Anim>().StartAnim(hide ? fenladex.gui.Anim.InOut.IN : fenladex.gui.Anim.InOut.OUT);
		}

		foreach (var o in HideObjects)
		{
			o.GetComponent<fenladex.gui.Anim>().StartAnim(hide ? fenladex.gui.Anim.InOut.IN : fenladex.gui.Anim.InOut.OUT);
		}

	}
}
