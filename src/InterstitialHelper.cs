/*
 * Decides when to show Unity Ads and wraps each show in a promise that resolves when the ad result
 * arrives, or at once when no ad is shown. Restart, menu and next-level loads run in the promise's
 * Done callback, so they wait for an ad to end. Normal ads are gated by the NoAds product, the
 * attempt count, elapsed real time and completed levels; rewarded ads skip these checks. A result
 * reaches adPromise through HandleShowResult, or through Update when a flag is raised off the main
 * thread.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Promises;

public class InterstitialHelper : MonoBehaviour 
{

    const string NormalAdId = "";
    const string RewardedAdId = "rewardedVideo";
    public bool TestMode;
    /// <summary>
    /// Seconds of real time required between normal ads.
    /// </summary>
    const float AdInterval = 120;

    /// <summary>
    /// Normal ads also need at least MinAttempts show requests since the last ad and
    /// MinLevelsCompleteCount completed levels.
    /// </summary>
    const int MinAttempts = 2;
    const int MinLevelsCompleteCount = 3;

    /// <summary>
    /// Starts at zero, so the first interval counts from application start.
    /// </summary>
    float lastAdAt;
    /// <summary>
    /// Counts every ShowAdDo call, whether or not an ad follows; reset when an ad is shown.
    /// </summary>
    int attemptsSinceAd;
    Deferred<ShowResult> adPromise;

    const string androidGameId = "YOUR_ANDROID_GAME_ID";
    const string iosGameId = "YOUR_IOS_GAME_ID";

    const string admobInterstitial = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
    const string admobRewarded = "YOUR_ADMOB_REWARDED_UNIT_ID";

    bool useAdmobInterstitial;
    bool wasRewarded;
    bool admobResolveFromMainThreadHack;

    void Awake()
    {
        Dependencies.Set(this);
    }
	
	void Start () 
    {
        useAdmobInterstitial = false;

        InitAds();
    }

    void InitAds()
    {
        string gameId = androidGameId;

        // Initialization runs once; later calls, e.g. from Update, do nothing.
        if (Advertisement.isSupported && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(gameId, TestMode);
        }
    }

    public void RestartLevel(bool rewarded = false)
    {
        var promise = ShowAd(rewarded);

        promise.Done(() => Dependencies.Get<SceneLoader>().ReloadScene());
    }

    public void LoadMenu()
    {
        var promise = ShowAd();

        promise.Done(() => Dependencies.Get<SceneLoader>().LoadScene(SceneLoader.SceneName.Menu));
    }

    public void NextLevel()
    {
        var promise = ShowAd();

        promise.Done(() =>
        {
            var levels = Dependencies.Get<LevelMap>();
            // Loads the level at the next index; LevelCompletePanel calls this only when the
            // current level is not the last one.
            levels.LoadLevelByIndex(levels.CurrentLevelIndex + 1);
        });
    }

    public class DWSettings
    {
        public string ads;
    }

    public Promise<ShowResult> ShowRewarded()
    {
        return ShowAd(true);
    }
    
    /// <summary>
    /// A null from ShowAdDo means no ad; an already resolved deferred is returned instead, so
    /// callers' Done callbacks still run.
    /// </summary>
    Promise<ShowResult> ShowAd(bool rewarded = false)
    {
        var promise = ShowAdDo(rewarded);
        if (promise == null)
        {
            var deferred = new Deferred<ShowResult>();
            deferred.Resolve();
            promise = deferred;
        }

        return promise;
    }

    float TimePassedSinceAd
    {
        // Real time keeps counting while timeScale is 0, so paused time also counts toward
        // AdInterval.
        get { return Time.realtimeSinceStartup - lastAdAt; }
    }

    public bool IsReady
    {
        get { return Advertisement.IsReady(); }
    }

    Promise<ShowResult> ShowAdDo(bool rewarded)
    {
        // Incremented before any check, so requests that end without an ad still count toward
        // MinAttempts.
        attemptsSinceAd++;

        var saved = Dependencies.Get<Persistent>();

        if (!rewarded)
        {
            if (saved.SavedData.HasProduct(ProductId.NoAds))
            {
                return null;
            }

            // First ad ever: none shown yet and LevelCompleteCount equals 2
            // (MinLevelsCompleteCount - 1). This case bypasses both checks below.
            bool firstLevelComplete = saved.SavedData.PersistentAdShownCount == 0 && saved.LevelCompleteCount == MinLevelsCompleteCount - 1;

            // e.g. the second request after 150 s passes (2 >= 2, 150 >= 120); a first request, or
            // one after 90 s, returns null.
            if (!firstLevelComplete && 
                (attemptsSinceAd < MinAttempts || TimePassedSinceAd < AdInterval))
            {
                return null;
            }

            if (!firstLevelComplete && saved.LevelCompleteCount < MinLevelsCompleteCount) 
            {
                return null;
            }
        }

        // If the ad system is not ready, null is returned and the caller proceeds as if no ad were
        // due.
        if (Advertisement.IsReady())
        {
            Dependencies.Get<SceneLoader>().ShowLoadingScreen();
            // Replaces any earlier pending deferred; the result callback resolves whichever one is
            // current.
            adPromise = new Deferred<ShowResult>();
            {
                var options = new ShowOptions();
                options.resultCallback = HandleShowResult;
                Advertisement.Show(rewarded ? RewardedAdId : NormalAdId, options);
            }
            // Counters are updated when the show is requested, not when the result arrives; the
            // persistent count is flagged Dirty on the saved data.
            attemptsSinceAd = 0;
            lastAdAt = Time.realtimeSinceStartup;
            wasRewarded = rewarded;
            saved.SavedData.PersistentAdShownCount++;
            saved.Dirty = true;

            return adPromise;
        }

        return null;
    }

    void Update()
    {
        // Consumes the flag on the main thread: logs the event with unknown status, resolves any
        // pending promise as Finished, clears it and calls InitAds again.
        if (admobResolveFromMainThreadHack)
        {
            admobResolveFromMainThreadHack = false;
            if (adPromise != null)
            {
                Dependencies.Get<TrackingWrapper>().LogEvent("ad", wasRewarded ? "rewarded" : "normal", "admob_unknown_status");
                adPromise.Resolve(ShowResult.Finished);
                adPromise = null;
            }
            InitAds();
        }
    }

    void OnAdmobClosed(object sender, EventArgs e) 
    {
        // we're on a background thread.
        admobResolveFromMainThreadHack = true;
    }

    void HandleShowResult(ShowResult result)
    {
        Dependencies.Get<TrackingWrapper>().LogEvent("ad", wasRewarded ? "rewarded" : "normal", result.ToString());
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        // Clearing adPromise afterwards leaves Update nothing to resolve a second time.
        adPromise.Resolve(result);
        adPromise = null;
    }
}
