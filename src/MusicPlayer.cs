/*
 * Plays menu music or two layered game tracks, a base and an action layer, switching by scene name
 * with fades and muting both when music is disabled in saved data. During a level, Update sets the
 * action layer's volume from the nearest monster's distance, player health and pickups left, using
 * references that OnMevent fills when the player is delivered or revived and clears when they are
 * killed or reach the pickup zone. Start calls the load handler itself so the first scene also
 * gets its music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioLowPassFilter))]
public class MusicPlayer : MonoBehaviour, IMeventListener<Mevent>
{
    public AudioClip MenuMusic;
    public AudioClip GameMusicBase;
    public AudioClip GameMusicAction;

    public AudioSource MusicBase;
    public AudioSource MusicAction;

    [Space]
    public float MenuVolume = 0.6f;
    public float GameVolume = 0.6f;
    public float FadeTime = 0.5f;

    public AnimationCurve VolumeCurve;

    [Header("Action")]
    public float FadeMulAction = 0.5f;
    public float DistThreshold = 50;
    public float FadeDownMul = 0.3f;
    bool wasMenu;
    bool firstRun;

    // Dependencies
    Persistent pers;
    AudioLowPassFilter lowPassFilter;

    Player player;
    MonsterManager monsterMan;
    PickupManager pickupMan;

    float lastVolume;

    void Awake()
    {
        Dependencies.Set(this);
    }

    void Start()
    {
        firstRun = true;

        lowPassFilter = GetComponent<AudioLowPassFilter>();
        pers = Dependencies.Get<Persistent>();
        OnLevelWasLoaded(-1);

        MeventDispatcher<Mevent>.Instance.AddListener(this);
    }

    /// <summary>
    /// Scenes whose lowercased names start with "level" count as game scenes; the loading scene is
    /// ignored and keeps the previous mode.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        MusicBase = GetComponent<AudioSource>();
        string scene = SceneManager.GetActiveScene().name;
        if (scene == "Loading")
        {
            return;
        }
        bool isMenu = !scene.ToLower().StartsWith("level");

        // wasMenu starts false, so without firstRun a first game scene would get no clip.
        if (isMenu != wasMenu || firstRun)
        {
            firstRun = false;
            if (isMenu)
            {
                // DOKill stops fades still running on the source so they no longer change its
                // volume; the clip is swapped only after fading to silence.
                MusicBase.DOKill();
                MusicBase.DOFade(0.0f, FadeTime).OnComplete(() =>
                {
                    MusicBase.clip = MenuMusic;
                    MusicBase.DOFade(MenuVolume, FadeTime);
                });

                MusicAction.DOKill();
                MusicAction.DOFade(0.0f, FadeTime);
            }
            else
            {
                MusicBase.DOKill();

                MusicBase.DOFade(0.0f, FadeTime).OnComplete(() =>
                {
                    MusicBase.clip = GameMusicBase;
                    MusicAction.clip = GameMusicAction;

                    MusicBase.DOFade(GameVolume, FadeTime);

                });
                // Its volume is left to Update, which drives it during play.
                MusicAction.DOKill();
            }

            wasMenu = isMenu;
        }
    }

    void Update()
    {
        // Both layers start and stop together.
        if (pers.SavedData.MusicEnabled && !MusicBase.isPlaying)
        {
            MusicBase.Play();
            MusicAction.Play();
        }
        else if (!pers.SavedData.MusicEnabled && MusicBase.isPlaying)
        {
            MusicBase.Stop();
            MusicAction.Stop();
        }

        if (!wasMenu)
        {
            if (player != null)
            {
                float minSqrDist = float.MaxValue;
                var monsters = monsterMan.Monsters;

                var playerPos = player.transform.position;

                for (int i = 0; i < monsters.Count; i++)
                {
                    var m = monsters[i];
                    float sqrDist = (playerPos - m.transform.position).sqrMagnitude;
                    if (sqrDist < minSqrDist)
                    {
                        minSqrDist = sqrDist;
                    }
                }

                // E.g. GameVolume 0.6 and the nearest monster 20 units away with DistThreshold 50
                // gives 0.6 - 0.4 = 0.2; with no monsters the distance stays huge and the clamp
                // gives 0.
                float volume = GameVolume - Mathf.Sqrt(minSqrDist) / DistThreshold;

                // Never calm if health is low
                float playerHealthP = player.CurrentHealth / player.MaxHealth;
                if (playerHealthP < 0.4f)
                {
                    volume = 1.0f;
                }

                // Full action if no pickups left
                if (pickupMan.PickupsLeft == 0)
                {
                    volume = 1.0f;
                }

                volume = Mathf.Clamp01(volume);
                // Rises apply at once, but falls are limited to FadeDownMul per second; lastVolume
                // keeps this value from before the curve.
                if (volume < lastVolume)
                {
                    volume = Mathf.MoveTowards(lastVolume, volume, Time.deltaTime * FadeDownMul);
                }
                
                lastVolume = volume;
                volume = VolumeCurve.Evaluate(volume);
                // The curve's output is capped at GameVolume, so a forced 1.0 ends at most at
                // GameVolume.
                volume = Mathf.Clamp(volume, 0.0f, GameVolume);

                MusicAction.volume = Mathf.Lerp(
                    MusicAction.volume,
                    volume,
                    Time.deltaTime * FadeMulAction);
            }
            else
            {
                MusicAction.volume = Mathf.Lerp(
                    MusicAction.volume,
                    0.0f,
                    Time.deltaTime * FadeMulAction);
            }
        }
    }

    public void OnMevent(Mevent mevent)
    {
        var type = mevent.Type;
        if (type == Mevent.MeventType.PlayerDelivered || type == Mevent.MeventType.PlayerRevived)
        {
            player = Dependencies.Get<Player>();
            monsterMan = Dependencies.Get<MonsterManager>();
            pickupMan = Dependencies.Get<PickupManager>();
            lastVolume = 0;

            // Resets the action layer so it fades in from silence.
            MusicAction.volume = 0;
        }
        else if (type == Mevent.MeventType.PickupZoneActivated || type == Mevent.MeventType.PlayerKilled)
        {
            // Clearing player makes Update fade the action layer out.
            player = null;
            monsterMan = null;
            pickupMan = null;
        }
    }

    /// <summary>
    /// Write-only; does nothing if the filter was not found in Start.
    /// </summary>
    public bool LowPassFilter
    {
        set
        {
            if (lowPassFilter != null)
            {
                lowPassFilter.enabled = value;
            }
        }
    }
}
