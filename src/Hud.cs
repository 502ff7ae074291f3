/*
 * In-game overlay: binds time, pickup and health readouts to callbacks from the score manager,
 * pickup manager and player, and reacts to dispatched Mevents with a quick message, the
 * level-complete panel or a delayed game-over panel. Opening the pause menu through OpenSubMenu
 * freezes time, muffles the music and hides the HideOnMenu elements. Update notices when that menu
 * object has been destroyed and undoes all three. Start subscribes first, then waits two frames
 * before fading out the intro overlay that Awake activated.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using fenladex;
using DG.Tweening;
using fenladex.gui;

public class Hud : MonoBehaviour, IMeventListener<Mevent>
{
    public List<GameObject> HideOnMenu;

    [Space]
    public Gradient HealthColors;
    public Image HealthMeter;
    public Image[] HealthIcons;

    [Space]
    public Text Pickups;
    [Space]
    public Text Points;
    public Text PointsBest;
    /// <summary>
    /// Local Y the Points label is moved to when no saved result exists and PointsBest is hidden.
    /// </summary>
    public float PointsYPosNoBest;
    [Space]
    public Image DamageOverlay;
    public Image IntroFadeIn;
    public Button GameMenuButton;

    [Header("Prefabs")]
    public GameObject GameMenuPrefab;
    public GameObject QuickMessagePrefab;
    public GameObject LevelCompletePrefab;
    public GameObject GameOverPrefab;

    /// <summary>
    /// Kept so that a new hit can cancel a fade still running from the previous hit.
    /// </summary>
    Tweener damageOverlayTween;
    
    GameObject gameMenu;
    /// <summary>
    /// Set by OpenSubMenu; it lets Update restore the game exactly once after the menu object
    /// disappears.
    /// </summary>
    bool gameMenuWasOpen;
    /// <summary>
    /// Health as a fraction of MaxHealth, written by the health callback and read every frame by
    /// Update for blinking.
    /// </summary>
    float healthPercentage;

    void Awake()
    {
        Dependencies.Set(this);
        // Activated before the first frame; Start later fades it out and destroys it.
        IntroFadeIn.gameObject.SetActive(true);
    }

    IEnumerator Start() 
    {
        var scoreMan = Dependencies.Get<ScoreManager>();
        var pickupMan = Dependencies.Get<PickupManager>();
        var player = Dependencies.Get<Player>();
        var saved = Dependencies.Get<Persistent>();
        var levelMap = Dependencies.Get<LevelMap>();

        // A saved result for this level is shown as the best time; otherwise the best label is
        // hidden and Points moves to PointsYPosNoBest.
        var lastLevelResult = saved.SavedData.GetResult(levelMap.CurrentLevel);
        if(lastLevelResult != null)
        {
            PointsBest.text = "(" + NumberFormatter.FormatTime((int)lastLevelResult.Time) + ")";
        }
        else
        {
            PointsBest.gameObject.SetActive(false);
            var pos = Points.transform.localPosition;
            pos.y = PointsYPosNoBest;
            Points.transform.localPosition = pos;
        }

        pickupMan.OnPickupsUpdate += (count) => 
        { 
            // Shows the total minus the callback's count over the total, e.g. total 10 and count 3
            // gives "7/10".
            Pickups.text = string.Format("{0}/{1}", pickupMan.TotalPickupCount - count, pickupMan.TotalPickupCount); 
        };
        scoreMan.OnScoreUpdate += (score) => 
        { 
            // At 60 or more the value is truncated to whole units for FormatTime, e.g. 75.8
            // becomes 75; below 60 FormatTimeTens gets the unrounded value.
            if (score >= 60)
            {
                Points.text = NumberFormatter.FormatTime((int)score);
            }
            else
            {
                Points.text = NumberFormatter.FormatTimeTens(score, true);
            }
        };
        player.OnHealthUpdate += (health, hurting) =>
        {
            // e.g. health 30 with MaxHealth 100 gives 0.3, which drives the icon count, the bar
            // fill and the gradient colour.
            healthPercentage = health / player.MaxHealth;
            
            if (HealthIcons.Length > 0)
            {
                // Scaled against four icons: 0.3 * 4 = 1.2 rounds to 1 lit icon, 0.4 * 4 = 1.6
                // rounds to 2. Icons at or past that index are disabled.
                int litIconCount = Mathf.RoundToInt(healthPercentage * 4);
                var color = HealthColors.Evaluate(healthPercentage);
                for (int i = 0; i < HealthIcons.Length; i++)
                { 
                    HealthIcons[i].enabled = i < litIconCount;
                    if(i < litIconCount)
                        HealthIcons[i].color = color;
                }
            }
            else
            {
                // While health is above zero the fill gets an extra 0.1, e.g. 0.3 fills 0.4; at
                // zero or below it fills exactly the fraction.
                if(health > 0)
                    HealthMeter.fillAmount = healthPercentage + 0.1f;
                else
                    HealthMeter.fillAmount = healthPercentage;
                HealthMeter.color = HealthColors.Evaluate(healthPercentage);
            }
			
			if(hurting)
			{
                // Killing the running tween also keeps its OnComplete from deactivating the
                // overlay in the middle of the new flash.
                if (damageOverlayTween != null && damageOverlayTween.IsPlaying())
                    damageOverlayTween.Kill();
					
				DamageOverlay.gameObject.SetActive(true);
				var color = DamageOverlay.color;
				color.a = 0.8f;
				DamageOverlay.color = color;
				
				// Alpha restarts at 0.8 and fades to 0 over half a second, after which the overlay
				// is deactivated.
				damageOverlayTween = DamageOverlay.DOFade(0f, 0.5f);
				damageOverlayTween.OnComplete(() => DamageOverlay.gameObject.SetActive(false));
			}
        };
        GameMenuButton.onClick.AddListener(() => 
        {
            OpenSubMenu(GameMenuPrefab);
            ShowHideables(false);
        }); 
        
        // Receives OnMevent calls from the dispatcher until OnDestroy removes it.
        MeventDispatcher<Mevent>.Instance.AddListener(this);


        // The intro fade begins only after two frames have been yielded.
        yield return null;
        yield return null;
        
        var introFadeTween = IntroFadeIn.DOFade(0, 0.5f);
        introFadeTween.SetEase(Ease.Linear);
        introFadeTween.OnComplete(() => Destroy(IntroFadeIn.gameObject));
    }

    void OnDestroy()
    {
        MeventDispatcher<Mevent>.Instance.RemoveListener(this);
    }

    public void ShowQuickMessage(string message)
    {
        var obj = Instantiate(QuickMessagePrefab);
        obj.GetComponentInChildren<Text>().text = message;
        obj.transform.SetParent(transform.parent, false);
    }

    void Update() 
    {
        // Below half health the lit icons blink: (int)(Time.time * 3) changes parity every third
        // of a second, so alpha alternates between 0.3 and 1. The bar mode has no icons and is not
        // affected.
        if (healthPercentage < 0.5f)
        {
            int blink = (int)(Time.time * 3);
            var color = HealthColors.Evaluate(healthPercentage);
            color.a = blink % 2 == 0 ? 0.3f : 1f;
            for (int i = 0; i < HealthIcons.Length; i++)
            {
                if (HealthIcons[i].enabled)
                    HealthIcons[i].color = color;
            }
        }

        // The tracked menu object was destroyed, so hideables, time scale and music are restored,
        // and the flag is cleared so this runs once.
        if (gameMenuWasOpen && gameMenu == null)
        {
            ShowHideables(true);
            gameMenuWasOpen = false;
            Time.timeScale = 1;
            Dependencies.Get<MusicPlayer>().LowPassFilter = false;
        }
        // Escape opens the menu only when none is tracked and time is running; OpenSubMenu sets
        // timeScale to 0, which fails the 0.5 test.
        if (Input.GetKeyDown(KeyCode.Escape) && gameMenu == null && Time.timeScale > 0.5f)
        {
            OpenSubMenu(GameMenuPrefab);
            ShowHideables(false);
        }
    }

    void ShowHideables(bool show)
    { 
        foreach (var hideable in HideOnMenu)
        {
            // Inactive elements are skipped; every active one must carry an Anim component to play
            // In or Out.
            if(hideable.activeSelf)
                hideable.GetComponent<Anim>().StartAnim(show ? Anim.InOut.In : Anim.InOut.Out);
        }
    }

    /// <summary>
    /// The instance is created under the Hud's parent and tracked in gameMenu, so the game-over
    /// panel also blocks Escape and triggers Update's restore when it is destroyed.
    /// </summary>
    GameObject OpenSubMenu(GameObject prefab, bool lowPassAndTimeScale = true)
    {
        gameMenu = Instantiate(prefab);
        gameMenu.GetComponent<RectTransform>().SetParent(transform.parent, false);
        gameMenuWasOpen = true;

        // The game-over panel passes false and leaves time and music untouched.
        if(lowPassAndTimeScale)
        {
            Time.timeScale = 0;
            Dependencies.Get<MusicPlayer>().LowPassFilter = true;
        }
        return gameMenu;
    }

    public void OnMevent(Mevent mevent)
    {
        if (mevent.Type == Mevent.MeventType.AllPickupsCollected)
        {
            ShowQuickMessage(Localization.Get("all_pickups_collected"));
        }
        else if (mevent.Type == Mevent.MeventType.PickupZoneActivated)
        {
            ShowHideables(false);
        }
        else if (mevent.Type == Mevent.MeventType.LevelComplete)
        {
            // The panel reads this event in its Start, which runs after this assignment.
            var obj = Instantiate(LevelCompletePrefab);
            obj.transform.SetParent(transform.parent, false);
            obj.GetComponent<LevelCompletePanel>().LevelCompleteMevent = mevent;
        }
        else if (mevent.Type == Mevent.MeventType.PlayerKilled)
        {
            ShowHideables(false);
            StartCoroutine(GameOver());
        }
    }

    IEnumerator GameOver()
    {
        // WaitForSeconds counts scaled time, so the delay stalls while timeScale is 0.
        yield return new WaitForSeconds(2);
        OpenSubMenu(GameOverPrefab, false);
    }

}
