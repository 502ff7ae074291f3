// In-process tests of the rules the jobs rest on, each through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Achievements;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using fenladex;

/// <summary>
/// Deriving from Rig gives every test its own save folder, a reset engine and captured console
/// output, because xUnit builds a new class instance for each test and calls Dispose after it,
/// which resets the static state again.
/// </summary>
public class RuleTests : Rig
{
    [Fact]
    public void StarCountFollowsTheLevelsTimeLimits()
    {
        // Each call builds a new LevelResult, so StarCount here depends only on Id and Time. The
        // asserts put the tutorial's limits at 25 s for three stars, 30 s for two and 45 s for
        // one, each bound inclusive: 25.5 s already drops to two stars and 45.5 s to none.
        Func<string, float, int> stars = (id, time) => new LevelResult { Id = id, Time = time }.StarCount;
        Assert.Equal(3, stars("Level_tutorial", 25f));
        Assert.Equal(2, stars("Level_tutorial", 25.5f));
        Assert.Equal(2, stars("Level_tutorial", 30f));
        Assert.Equal(1, stars("Level_tutorial", 45f));
        Assert.Equal(0, stars("Level_tutorial", 45.5f));
        // With Time left at its default of zero the result has no stars, so a zero time does not
        // count as a perfect run.
        Assert.Equal(0, new LevelResult { Id = "Level_tutorial" }.StarCount);
        // Out() also empties the captured text, so the check below the unknown id sees only the
        // warning that id printed.
        Assert.DoesNotContain("[warning]", Out());

        // An id with no time limits yields zero stars and a logged warning instead of an
        // exception.
        Assert.Equal(0, stars("Level_nowhere", 1f));
        Assert.Contains("[warning] Level star count not found! id: Level_nowhere", Out());
    }

    [Fact]
    public void SaveResultKeepsTheBestTime()
    {
        var data = new SavedData();
        Assert.Null(data.GetResult("Level_easy"));
        // SaveResult returns true only when it stores a first or a faster time. Here 50 s is
        // stored, 60 s is refused and 40 s replaces it.
        Assert.True(data.SaveResult("Level_easy", 50f));
        Assert.False(data.SaveResult("Level_easy", 60f));
        Assert.Equal(50f, data.GetResult("Level_easy").Time);
        Assert.True(data.SaveResult("Level_easy", 40f));
        Assert.Equal(40f, data.GetResult("Level_easy").Time);
        Assert.Equal("Level_easy", data.GetResult("Level_easy").Id);
        // Single proves that the faster time overwrote the existing entry rather than adding a
        // second result for the same id.
        Assert.Single(data.LevelResults);
    }

    [Fact]
    public void PersistentSavesToPlayerPrefsAndLoadsItBack()
    {
        // No level names are needed here. Start activates Global, so Persistent's Awake loads from
        // an empty PlayerPrefs and the defaults below apply.
        Services();
        Start();
        var data = Get<Persistent>().SavedData;
        Assert.True(data.SfxEnabled && data.MusicEnabled && data.Settings.EnableGhosts);
        Assert.Equal(0, Get<Persistent>().LevelCompleteCount);
        data.SocialStatus = SavedData.SocialStatusType.Success;
        data.SelectedVehicle = VehicleType.SpeedCar;
        data.PersistentAdShownCount = 3;
        data.SfxEnabled = false;
        data.Settings.SteeringSmooth = 2;
        data.Settings.EnableGhosts = false;
        data.SaveResult("Level_easy", 44.5f);
        data.AddIAPProduct(ProductId.NoAds);
        data.AchievementData.Add(new AchievementData { Id = AchievementType.AirTime, Achived = 2, Progress = 0.5f, Repeatable = true });
        Get<Persistent>().Save();
        // The key joins "json" with the data format version, so each format version reads and
        // writes its own entry.
        string json = PlayerPrefs.GetString("json" + SavedData.DataFormatVersion);
        Assert.DoesNotContain("StarCount", json);
        // Neither StarCount nor the achievement's Repeatable flag is written. The flag therefore
        // comes back false after the reload even though it was set to true.
        Assert.DoesNotContain("Repeatable", json);

        // Fresh followed by a new Services and Start rebuilds Global as a new scene would, so
        // every value read below must come from what Save wrote.
        Fresh();
        Services();
        Start();
        data = Get<Persistent>().SavedData;
        Assert.Equal(SavedData.SocialStatusType.Success, data.SocialStatus);
        Assert.Equal(VehicleType.SpeedCar, data.SelectedVehicle);
        Assert.Equal(3, data.PersistentAdShownCount);
        Assert.False(data.SfxEnabled);
        Assert.True(data.MusicEnabled);
        Assert.Equal(2, data.Settings.SteeringSmooth);
        Assert.False(data.Settings.EnableGhosts);
        Assert.Equal("Level_easy", data.GetResult("Level_easy").Id);
        Assert.Equal(44.5f, data.GetResult("Level_easy").Time);
        // StarCount is recomputed from the loaded time: 44.5 s on Level_easy gives three stars.
        Assert.Equal(3, data.GetResult("Level_easy").StarCount);
        Assert.True(data.HasProduct(ProductId.NoAds));
        var achievement = Assert.Single(data.AchievementData);
        Assert.Equal(AchievementType.AirTime, achievement.Id);
        Assert.Equal(2, achievement.Achived);
        Assert.Equal(0.5f, achievement.Progress);
        Assert.False(achievement.Repeatable);

        // ClearSavedData resets the completion count and also rewrites the stored JSON, which no
        // longer holds the level.
        Get<Persistent>().ClearSavedData();
        Assert.Equal(0, Get<Persistent>().LevelCompleteCount);
        Assert.DoesNotContain("Level_easy", PlayerPrefs.GetString("json" + SavedData.DataFormatVersion));
    }

    [Fact]
    public void NumberFormatterTruncatesEachField()
    {
        // Fields are truncated, not rounded: 125.678 s is 2 min 5 s, and .678 shows as 67. Any
        // negative time prints "-".
        Assert.Equal("02:05:67", NumberFormatter.FormatTimeHundreds(125.678f));
        Assert.Equal("-", NumberFormatter.FormatTimeHundreds(-1f));
        // The true form is seconds and tenths, with 7.35 s truncated to 3 tenths. The false form
        // adds minutes. At 75.5 s the true form still shows minutes, because the time is over one
        // minute.
        Assert.Equal("07:3", NumberFormatter.FormatTimeTens(7.35f, true));
        Assert.Equal("00:07:3", NumberFormatter.FormatTimeTens(7.35f, false));
        Assert.Equal("01:15:5", NumberFormatter.FormatTimeTens(75.5f, true));
        Assert.Equal("-", NumberFormatter.FormatTimeTens(-0.5f, true));
        Assert.Equal("02:05", NumberFormatter.FormatTime(125));
        // Minutes are neither capped at two digits nor carried into hours: 6000 s prints as 100
        // minutes.
        Assert.Equal("100:00", NumberFormatter.FormatTime(6000));
        Assert.Equal("-", NumberFormatter.FormatTime(-1));
        // The percentage is truncated as well, so 0.999 shows 99% rather than 100%.
        Assert.Equal("99%", NumberFormatter.FormatPercent(0.999));
    }

    [Fact]
    public void PathEntriesRoundToTenthsAndMilliseconds()
    {
        // AddEntry appends exactly StepSize ints per entry to one flat list, so the second entry
        // starts at index StepSize, where GetEntry reads it.
        var data = new List<int>();
        PathEntry.AddEntry(data, new PathEntry { Pos = new Vector3(0, 0, 0), Rotation = Quaternion.identity, DeltaTime = 0 });
        PathEntry.AddEntry(data, new PathEntry { Pos = new Vector3(1.24f, -3.46f, 100f), Rotation = new Quaternion(0f, 0.7071f, 0f, 0.7071f), DeltaTime = 0.0166f });
        Assert.Equal(2 * PathEntry.StepSize, data.Count);

        var entry = PathEntry.GetEntry(data, PathEntry.StepSize);
        Assert.Equal(1.2f, entry.Pos.x, 4);
        // The value -3.46 comes back as -3.5 rather than -3.4, so positions round to the nearest
        // tenth. DeltaTime keeps milliseconds (0.0166 becomes 0.017), and rotation components keep
        // tenths (0.7071 becomes 0.7).
        Assert.Equal(-3.5f, entry.Pos.y, 4);
        Assert.Equal(100f, entry.Pos.z, 4);
        Assert.Equal(new[] { 0f, 0.7f, 0f, 0.7f }, new[] { entry.Rotation.x, entry.Rotation.y, entry.Rotation.z, entry.Rotation.w }.Select(v => (float)Math.Round(v, 4)));
        Assert.Equal(0.017f, entry.DeltaTime, 4);
    }

    [Fact]
    public void InterstitialsFollowTheAdRules()
    {
        // Four levels let the level-count rule be passed. InterstitialHelper is added while Global
        // is still inactive, so it wakes together with the other services, and the registered
        // "Menu" scene gives LoadMenu a scene to load.
        Services("L1", "L2", "L3", "L4");
        var ads = Global.AddComponent<InterstitialHelper>();
        EngineHost.RegisterScene("Menu", () => { });
        Start();
        var data = Get<Persistent>().SavedData;
        // shown runs five frames so that pending loads and ads can happen. It then returns the
        // "[ads] show" lines joined by commas and clears the captured output.
        Func<string> shown = () => { Frames(5); return string.Join(",", Out().Split('\n').Where(l => l.StartsWith("[ads] show"))); };

        // one level done: enough attempts and time, but too few levels
        data.SaveResult("L1", 30f);
        // Running 121 s gets past the 120 s gap, so with two attempts made only the single
        // completed level holds this ad back.
        EngineHost.Run(121f);
        ads.LoadMenu();
        ads.LoadMenu();
        Assert.Equal("", shown());

        // the first ad comes after the second level, whatever the attempts and time
        data.SaveResult("L2", 30f);
        // One LoadMenu is enough for the first ad, although every later ad needs two.
        ads.LoadMenu();
        Assert.Equal("[ads] show default", shown());
        // The ad count lives in SavedData, which the persistence test shows is written and read
        // back.
        Assert.Equal(1, data.PersistentAdShownCount);

        // then at least two attempts since the last ad
        data.SaveResult("L3", 30f);
        // After the previous ad, 121 s and one attempt are still not enough; the second LoadMenu
        // then shows it.
        EngineHost.Run(121f);
        ads.LoadMenu();
        Assert.Equal("", shown());
        ads.LoadMenu();
        Assert.Equal("[ads] show default", shown());

        // and 120 s apart
        EngineHost.Run(60f);
        ads.LoadMenu();
        ads.LoadMenu();
        Assert.Equal("", shown());
        // The two attempts made after the 60 s run still count, so once another 61 s brings the
        // total to 121 s, a single LoadMenu shows the ad.
        EngineHost.Run(61f);
        ads.LoadMenu();
        Assert.Equal("[ads] show default", shown());

        // no interstitials once NoAds is owned; a rewarded ad still shows
        data.AddIAPProduct(ProductId.NoAds);
        EngineHost.Run(121f);
        ads.LoadMenu();
        ads.LoadMenu();
        Assert.Equal("", shown());
        // NoAds blocks only interstitials; ShowRewarded still produces a rewardedVideo show line.
        ads.ShowRewarded();
        Assert.Equal("[ads] show rewardedVideo", shown());
    }

    /// <summary>
    /// The manager is added while Global is inactive, so its configuration (one entry per id) and
    /// popup prefab are set before Awake. The popup's AchiName Text is what the detector test reads
    /// to see which popups opened.
    /// </summary>
    AchievementsManager Achievements(params AchievementType[] ids)
    {
        var manager = Global.AddComponent<AchievementsManager>();
        manager.AchievementConf = ids.Select(id => new AchievementData { Id = id }).ToList();
        manager.AchievedPrefab = Prefab("Popup");
        manager.AchievedPrefab.AddComponent<RectTransform>();
        Obj("AchiName", manager.AchievedPrefab).AddComponent<Text>();
        return manager;
    }

    [Fact]
    public void AchievementDetectorsMoveProgressAndCompleteOnce()
    {
        // Twenty level names are registered. With them, completing L2 reports GoingPlaces at 40
        // and stores a progress of 0.4.
        Services(Enumerable.Range(0, 20).Select(i => "L" + i).ToArray());
        Global.AddComponent<ScoreManager>();
        var manager = Achievements(AchievementType.FirstSteps, AchievementType.GoingPlaces, AchievementType.WormFood);
        Start();
        Frames(2);
        // send runs one frame after dispatching, so whatever the event causes has happened before
        // the asserts. complete sets CurrentLevel through reflection, because SetProperty also
        // reaches non-public setters, and then sends LevelComplete.
        Action<Mevent.MeventType> send = type => { MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(type)); Frames(1); };
        Action<int> complete = index => { SetProperty(Get<LevelMap>(), "CurrentLevel", "L" + index); send(Mevent.MeventType.LevelComplete); };
        // This discards the startup output, so the first check sees only what completing L2
        // printed.
        Out();

        complete(2);
        string output = Out();
        Assert.Contains("[social] progress ACHIEVEMENT_ID_GOING_PLACES 40", output);
        Assert.Equal(0.4f, manager.GetAchievement(AchievementType.GoingPlaces).Progress, 4);
        // Progress that is short of completion is reported to the social platform but raises no
        // analytics achievement event.
        Assert.DoesNotContain("event achievement", output);

        // Completing L1 completes FirstSteps. That one completion produces an analytics event, a
        // social report at 100 and exactly one popup titled "First Steps".
        complete(1);
        output = Out();
        Assert.Contains("[analytics] event achievement FirstSteps achieved 1", output);
        Assert.Contains("[social] progress ACHIEVEMENT_ID_FIRST_STEPS 100", output);
        Assert.Equal(new[] { "First Steps" }, Canvas.GetComponentsInChildren<Text>().Where(t => t.name == "AchiName").Select(t => t.text));
        // A second L1 completion and two PlayerKilled events follow. FirstSteps is not reported
        // again, and WormFood completes once with Achived at 1, although two kill events arrived.
        complete(1);
        send(Mevent.MeventType.PlayerKilled);
        send(Mevent.MeventType.PlayerKilled);
        output = Out();
        Assert.DoesNotContain("FirstSteps", output);
        Assert.Equal(1, Count(output, "event achievement WormFood achieved 1"));
        Assert.Equal(1, manager.GetAchievement(AchievementType.WormFood).Achived);

        // a repeatable achievement reports every completion
        var repeatable = new MeventAchievementDetector(Mevent.MeventType.PlayerRevived) { Data = new AchievementData { Id = AchievementType.AirTime, Repeatable = true } };
        repeatable.Trigger();
        repeatable.Trigger();
        output = Out();
        Assert.Contains("event achievement AirTime achieved 1", output);
        Assert.Contains("event achievement AirTime achieved 2", output);
    }

    [Fact]
    public void AchievementsManagerMergesSavedProgress()
    {
        var saved = new SavedData();
        saved.AchievementData.Add(new AchievementData { Id = AchievementType.FirstSteps, Progress = 0.4f });
        saved.AchievementData.Add(new AchievementData { Id = AchievementType.WormFood, Progress = 1f, Achived = 1 });
        saved.AchievementData.Add(new AchievementData { Id = AchievementType.AirTime, Progress = 0.7f });
        // The save is written to PlayerPrefs before Services and Start, so Persistent loads it and
        // the manager merges it into its configuration. AirTime is saved but not configured, and
        // id 42 is configured but has no detector.
        PlayerPrefs.SetString("json" + SavedData.DataFormatVersion, JsonMapper.ToJson(saved));
        Services("L0", "L1");
        var manager = Achievements(AchievementType.FirstSteps, AchievementType.WormFood, (AchievementType)42);
        Start();

        Assert.Equal(0.4f, manager.GetAchievement(AchievementType.FirstSteps).Progress);
        Assert.Equal(1, manager.GetAchievement(AchievementType.WormFood).Achived);
        Assert.Contains("[warning] ERROR missing achievement detector! 42", Out());
        // The merged list follows the configured order. The unconfigured saved AirTime entry is
        // dropped, and the configured id 42 is kept even without a detector.
        Assert.Equal(new[] { AchievementType.FirstSteps, AchievementType.WormFood, (AchievementType)42 },
            Get<Persistent>().SavedData.AchievementData.Select(a => a.Id));

        // WormFood is already achieved according to the save, so a kill event does not report it a
        // second time.
        MeventDispatcher<Mevent>.Instance.DispatchMevent(new Mevent(Mevent.MeventType.PlayerKilled));
        Frames(2);
        Assert.DoesNotContain("event achievement", Out());
    }

    [Fact]
    public void GhostStorageKeepsTheThreeBestPaths()
    {
        // put writes a ghost file straight into SaveDir, the folder Rig exposes as
        // PERSISTENT_DATA_PATH. times reads the paths back sorted fastest first.
        Action<string, float> put = (name, time) => File.WriteAllText(Path.Combine(SaveDir, name),
            JsonMapper.ToJson(new RecordedPath { levelId = "L", time = time, pathData = new List<int> { 1, 2, 3 } }));
        Func<float[]> times = () => GhostStorage.GetPaths("L").Select(p => p.time).OrderBy(t => t).ToArray();
        put("level_L.a.json", 50f);
        put("level_L.b.json", 70f);
        // The L2 file shares the "level_L" prefix but is not returned for level L.
        put("level_L2.c.json", 10f);

        Assert.Equal(new[] { 50f, 70f }, times());
        Assert.Equal(new List<int> { 1, 2, 3 }, GhostStorage.GetPaths("L")[0].pathData);
        // With two paths stored, 90 s is added. With three stored, 95 s is slower than all of them
        // and is refused with a log line. Then 60 s displaces the slowest, 90 s.
        GhostStorage.SavePath(new RecordedPath { time = 90f }, "L", true);
        Assert.Equal(new[] { 50f, 70f, 90f }, times());
        GhostStorage.SavePath(new RecordedPath { time = 95f }, "L", true);
        Assert.Contains("Not saving path, all existing are better", Out());
        Assert.Equal(new[] { 50f, 70f, 90f }, times());
        GhostStorage.SavePath(new RecordedPath { time = 60f }, "L", true);
        Assert.Equal(new[] { 50f, 60f, 70f }, times());
    }

    /// <summary>
    /// Authenticate calls back false at once and authenticated stays false. The class serves as
    /// both the platform and its own local user.
    /// </summary>
    class FailingSignIn : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }
        public void Authenticate(Action<bool> callback) { callback(false); }
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { }
        public void ShowAchievementsUI() { }
    }

    [Fact]
    public void SignInStatusIsSavedOnChangeAndAFailureStopsAutoSignIn()
    {
        // The first start signs in with the default platform and records Success with exactly one
        // save.
        Services();
        Start();
        Frames(2);
        string output = Out();
        Assert.Contains("[log] Social Auth: True", output);
        Assert.Equal(1, Count(output, "Saving Persistent"));
        Assert.Equal(SavedData.SocialStatusType.Success, Get<Persistent>().SavedData.SocialStatus);

        // Signing in again while the status is already Success changes nothing, so no save
        // follows.
        Get<SocialWrapper>().Authenticate();
        Frames(2);
        output = Out();
        Assert.Contains("Social Auth: True", output);
        Assert.Equal(0, Count(output, "Saving Persistent"));

        // A failed sign-in changes the status, which costs exactly one save.
        Social.Active = new FailingSignIn();
        Get<SocialWrapper>().Authenticate();
        Frames(1);
        Assert.Equal(1, Count(Out(), "Saving Persistent"));

        // After a rebuild the saved Fail status is loaded, and even three frames print no "Social
        // Auth" line, so no sign-in is attempted.
        Fresh();
        Services();
        Start();
        Frames(3);
        Assert.Equal(SavedData.SocialStatusType.Fail, Get<Persistent>().SavedData.SocialStatus);
        Assert.DoesNotContain("Social Auth", Out());
    }

    [Fact]
    public void PurchaseFailuresOpenDialogsAndSaveNothing()
    {
        // Global is activated here without Start's frame, so BuyProduct runs before the store has
        // had a frame to initialize and fails with "Not initialized". The two frames after the
        // first dialog give it that time.
        Services();
        var purchaser = Global.AddComponent<Purchaser>();
        purchaser.LoadingSpinnerPrefab = Prefab("Spinner");
        Global.SetActive(true);
        purchaser.BuyProduct(ProductId.NoAds);
        Assert.Equal(new[] { "Purchase Failed\nBuy Product failed. Not initialized." }, OpenDialogs());
        CloseDialog();
        Frames(2);

        // The failure dialog shows the title and the message joined by a newline. Product id 99 is
        // one the store cannot sell.
        purchaser.BuyProduct((ProductId)99);
        Assert.Equal(new[] { "Purchase Failed\nNot purchasing product, either is not found or is not available for purchase" }, OpenDialogs());
        CloseDialog();

        // No dialog opens at first and a spinner is shown. After two frames the store reports a
        // declined payment, the spinner is gone, and the product is neither owned nor written.
        purchaser.BuyProduct(ProductId.NoAds);
        Assert.Empty(OpenDialogs());
        Assert.Contains(Canvas.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Spinner"));
        Frames(2);
        Assert.Equal(new[] { "Purchase Failed\nPurchase Failure Reason: Payment Declined" }, OpenDialogs());
        Assert.DoesNotContain(Canvas.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Spinner"));
        Assert.False(Get<Persistent>().SavedData.HasProduct(ProductId.NoAds));
        Assert.DoesNotContain("NoAds", PlayerPrefs.GetString("json" + SavedData.DataFormatVersion));

        // only a paid store (made up here) delivers the product, and it is saved
        PurchaseEventArgs completed = null;
        purchaser.OnPurchaseCompleted += args => completed = args;
        var paid = new PurchaseEventArgs(new Product(new ProductDefinition("NoAds", "noads", ProductType.NonConsumable), new ProductMetadata("$0.99")));
        // ProcessPurchase returns Complete and raises OnPurchaseCompleted with the same args
        // object. It then records the product and saves it to PlayerPrefs.
        Assert.Equal(PurchaseProcessingResult.Complete, purchaser.ProcessPurchase(paid));
        Assert.Same(paid, completed);
        Assert.True(Get<Persistent>().SavedData.HasProduct(ProductId.NoAds));
        Assert.Contains("NoAds", PlayerPrefs.GetString("json" + SavedData.DataFormatVersion));
    }

    [Fact]
    public void ScreenIdsNumberTheLevel()
    {
        // Start logs the AppStart screen. LogScreen pads the level number to two digits (3 becomes
        // Level_03) and prints the screen twice, once plain and once as screenId=.
        Services();
        Start();
        Assert.Contains("[analytics] screen AppStart", Out());
        Get<TrackingWrapper>().LogScreen(ScreenId.Level, 3);
        string output = Out();
        Assert.Contains("[analytics] screen Level_03", output);
        Assert.Contains("[analytics] screen screenId=Level_03", output);
    }

    [Fact]
    public void OptionSelectorWrapsOrClamps()
    {
        // No services are needed for this test. Changed is subscribed after Init, so only the two
        // button clicks are counted.
        var go = Obj("Selector");
        var selector = go.AddComponent<OptionSelector>();
        selector.TitleText = Obj("Title", go).AddComponent<Text>();
        selector.SelectedText = Obj("Selected", go).AddComponent<Text>();
        selector.NextBtn = Obj("Next", go).AddComponent<Button>();
        selector.PrevBtn = Obj("Prev", go).AddComponent<Button>();
        var options = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, "off"), new KeyValuePair<int, string>(1, "low"), new KeyValuePair<int, string>(2, "high") };
        selector.Init(options, "Steering smoothing", 0);
        int changes = 0;
        selector.Changed += sender => changes++;
        EngineHost.Frame();
        Assert.Equal("Steering smoothing", selector.TitleText.text);
        Assert.Equal("off", selector.SelectedText.text);

        // With wrapping on, Prev from index 0 goes to the last option, "high" with key 2, and Next
        // from there returns to "off".
        selector.PrevBtn.onClick.Invoke();
        Assert.Equal("high", selector.SelectedText.text);
        Assert.Equal(2, selector.Selected.Key);
        selector.NextBtn.onClick.Invoke();
        Assert.Equal("off", selector.SelectedText.text);
        Assert.Equal(2, changes);

        // With wrapping off, Next at the last option stays at "high", and three Prev clicks from
        // index 2 stop at "off" instead of passing index 0.
        selector.WrapAround = false;
        selector.Init(options, "Steering smoothing", 2);
        selector.NextBtn.onClick.Invoke();
        Assert.Equal("high", selector.SelectedText.text);
        for (int i = 0; i < 3; i++)
        {
            selector.PrevBtn.onClick.Invoke();
        }
        Assert.Equal("off", selector.SelectedText.text);
    }

    [Fact]
    public void HudTimerSwitchesFormatAtOneMinute()
    {
        // The saved best of 65.4 s shows as "(01:05)", which is minutes and seconds truncated. The
        // Hud object stays inactive until all its fields are set.
        Services("Level_easy");
        Start();
        SetProperty(Get<LevelMap>(), "CurrentLevel", "Level_easy");
        Get<Persistent>().SavedData.SaveResult("Level_easy", 65.4f);
        Car();
        var game = Obj("Game");
        game.AddComponent<ScoreManager>();
        game.AddComponent<PickupManager>();
        var go = Obj("Hud", Canvas);
        go.SetActive(false);
        var hud = go.AddComponent<Hud>();
        hud.HideOnMenu = new List<GameObject>();
        hud.HealthColors = new Gradient();
        hud.HealthIcons = new Image[0];
        hud.HealthMeter = Obj("Health", go).AddComponent<Image>();
        hud.Pickups = Obj("Pickups", go).AddComponent<Text>();
        hud.Points = Obj("Points", go).AddComponent<Text>();
        hud.PointsBest = Obj("PointsBest", go).AddComponent<Text>();
        hud.DamageOverlay = Obj("Damage", go).AddComponent<Image>();
        hud.IntroFadeIn = Obj("Intro", go).AddComponent<Image>();
        hud.GameMenuButton = Obj("Menu", go).AddComponent<Button>();
        go.SetActive(true);

        // At 59.7 s the timer reads seconds and tenths. Another 0.9 s brings it to 60.6 s, where
        // it switches to minutes and seconds and drops the tenths.
        EngineHost.Run(59.7f);
        Assert.Equal("(01:05)", hud.PointsBest.text);
        Assert.Matches("^59:[0-9]$", hud.Points.text);
        EngineHost.Run(0.9f);
        Assert.Equal("01:00", hud.Points.text);
    }

    [Fact]
    public void PlayerHurtsRechargesAndBoostDecays()
    {
        // Car() enables health recharge. Its first update, two frames in, reports 100 with no hurt
        // flag.
        Services();
        Start();
        var player = Car();
        var car = player.GetComponent<CarController>();
        var updates = new List<string>();
        player.OnHealthUpdate += (health, hurting) => updates.Add(health + (hurting ? " hurt" : ""));
        Frames(2);
        Assert.Equal(new[] { "100" }, updates);

        // Hurt returns the remaining health. A zero hurt returns 95 again and raises no update.
        Assert.Equal(95f, player.Hurt(5f));
        Assert.Equal(95f, player.Hurt(0f));
        Assert.Equal(new[] { "100", "95 hurt" }, updates);
        // After 5.2 s the recharge reports full health in one update, without the hurt flag.
        EngineHost.Run(5.2f);
        Assert.Equal(new[] { "100", "95 hurt", "100" }, updates);

        // At about 5 s in, a boost still leaves TorqueMul at 1, so the boost is not yet charged.
        // After 5 s more it fires and logs the BoostStart clip named by Rig's audio map.
        player.Boost();
        EngineHost.Frame();
        Assert.Equal(1f, car.TorqueMul);
        EngineHost.Run(5f);
        Out();
        player.Boost();
        EngineHost.Frame();
        Assert.Contains("[audio] one-shot sfx_BoostStart 0.7", Out());
        // The boost raises TorqueMul to about 6 and Topspeed into 172–175. After 1 s TorqueMul is
        // near 3, and after 2 s both are back to 1 and 100.
        Assert.InRange(car.TorqueMul, 5.8f, 6f);
        Assert.InRange(car.Topspeed, 172f, 175f);
        EngineHost.Run(1f);
        Assert.InRange(car.TorqueMul, 2.8f, 3.1f);
        EngineHost.Run(1f);
        Assert.Equal(1f, car.TorqueMul);
        Assert.Equal(100f, car.Topspeed);
    }

    /// <summary>
    /// The button is built inactive so that ReadyIcon and ReadyImage are set before it wakes. Its
    /// own sprite is named "boost", so the checks can tell it from the ready sprite.
    /// </summary>
    BoostButton Button(string name, Sprite ready)
    {
        var go = Obj(name, Canvas);
        go.SetActive(false);
        go.AddComponent<Image>().sprite = new Sprite { name = "boost" };
        go.AddComponent<Button>();
        var button = go.AddComponent<BoostButton>();
        button.ReadyIcon = ready;
        button.ReadyImage = Obj("Ready", go).AddComponent<Image>();
        go.SetActive(true);
        EngineHost.Frame();
        return button;
    }

    [Fact]
    public void BoostButtonShowsTheCharge()
    {
        Services("L0", "L1", "L2");
        Start();
        Car();
        var ready = new Sprite { name = "ready" };
        Get<Persistent>().SavedData.SaveResult("L0", 30f);
        // With only one saved result the button deactivates itself; after a second result it stays
        // active.
        Assert.False(Button("Locked", ready).gameObject.activeSelf);

        Get<Persistent>().SavedData.SaveResult("L1", 30f);
        var button = Button("Boost", ready);
        var image = button.GetComponent<Image>();
        Assert.True(button.gameObject.activeSelf);
        // After 5 s the button is about half charged, with fill near 0.5 and alpha near 0.45. At
        // 10.1 s it is full, its alpha is 1, the ready image shows and the ready sprite replaces
        // the "boost" sprite.
        EngineHost.Run(5f);
        Assert.InRange(image.fillAmount, 0.48f, 0.52f);
        Assert.InRange(image.color.a, 0.44f, 0.46f);
        Assert.False(button.ReadyImage.enabled);
        Assert.Equal("boost", image.sprite.name);

        EngineHost.Run(5.1f);
        Assert.Equal(1f, image.fillAmount);
        Assert.Equal(1f, image.color.a);
        Assert.True(button.ReadyImage.enabled);
        Assert.Same(ready, image.sprite);

        // A click spends the charge: the fill drops to near zero and the "boost" sprite comes
        // back.
        button.GetComponent<Button>().onClick.Invoke();
        EngineHost.Frame();
        Assert.InRange(image.fillAmount, 0f, 0.01f);
        Assert.Equal("boost", image.sprite.name);
    }

    [Fact]
    public void FullThrottleGivesEachOfTheFourWheelsItsShareOfTheTorque()
    {
        // The car starts 1 m above a 200 by 200 ground box. It is inactive while the
        // reflection-set wheel fields are filled in, so Awake finds all four wheels.
        Obj("Ground").AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        var car = Obj("Car");
        car.SetActive(false);
        car.transform.position = new Vector3(0, 1, 0);
        var body = car.AddComponent<Rigidbody>();
        body.mass = 50;
        var controller = car.AddComponent<CarController>();
        var wheels = new WheelCollider[4];
        var meshes = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            var wheel = Obj("Wheel" + i, car);
            // Even indices are left wheels and odd indices right ones; the first two are the front
            // pair at +1.3 on z.
            wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.1f, i < 2 ? 1.3f : -1.3f);
            wheels[i] = wheel.AddComponent<WheelCollider>();
            meshes[i] = Obj("Mesh", wheel).transform;
        }
        SetField(controller, "WheelColliders", wheels);
        SetField(controller, "WheelMeshes", meshes);
        SetField(controller, "WheelContainers", wheels.Select(w => w.transform).ToArray());
        // This torque is spread over all four wheels, which gives the 250 Nm each named below.
        SetField(controller, "FullTorqueOverAllWheels", 1000f);
        controller.Topspeed = 200;
        car.SetActive(true);
        EngineHost.Frame();

        // A value of 1 in Move's second argument is the full throttle the test is named for.
        // Topspeed 200 sits well above the roughly 20 the check expects.
        controller.Move(0, 1, 0);
        EngineHost.Run(0.5f);
        // 250 Nm a wheel on wheels of 0.5 m under 50 kg: 40 m/s² for half a second.
        Assert.InRange(body.velocity.magnitude, 18f, 22f);
    }

    [Fact]
    public void TouchInputTakesUpAFingerThatWentDownWhileItWasDisabled()
    {
        // An EventSystem is created first for the touch input to find.
        Obj("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        var input = Obj("Input").AddComponent<fenladex.input.TouchInputV2>();
        EngineHost.Frame();
        // The finger goes down while input is disabled and is already Stationary when input comes
        // back. It must still be taken up with its original position as the start position.
        input.Enable(false);
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 300), phase = TouchPhase.Began });
        EngineHost.Frame();
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 300), phase = TouchPhase.Stationary });
        input.Enable(true);
        Frames(2);
        Assert.Equal(1, input.TouchCount);
        Assert.Equal(new Vector2(100, 300), input.GetTouch(0).StartedPos);
        // Lifting the tracked finger must not log an exception.
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 300), phase = TouchPhase.Ended });
        EngineHost.Frame();
        Assert.DoesNotContain("[exception]", Out());
    }

    /// <summary>
    /// Update throws on every frame, so the error is raised again and again while the dialogs are
    /// open.
    /// </summary>
    class Breaks : MonoBehaviour
    {
        void Update()
        {
            throw new InvalidOperationException("wheel fell off");
        }
    }

    [Fact]
    public void Job17_ErrorsOpenOneDialogPerMessageInTurn()
    {
        Services();
        Global.AddComponent<ExceptionInformer>();
        Start();

        // Two identical errors open a single dialog, whose text is the message plus a newline.
        Debug.LogError("engine on fire");
        Debug.LogError("engine on fire");
        Assert.Equal(new[] { "engine on fire\n" }, OpenDialogs());
        Obj("Breaking").AddComponent<Breaks>();
        // Three frames of exceptions open no second dialog while the first is showing.
        Frames(3);
        Assert.Equal(new[] { "engine on fire\n" }, OpenDialogs());

        // Closing the first dialog brings up the exception's dialog next, not the duplicate error.
        // That dialog starts with the exception type and message.
        CloseDialog();
        var dialog = Assert.Single(OpenDialogs());
        Assert.StartsWith("InvalidOperationException: wheel fell off\n", dialog);
        // After this close nothing opens, though Breaks keeps throwing every frame, and a repeat
        // of "engine on fire" opens nothing either. Each message is therefore shown only once.
        CloseDialog();
        Assert.Empty(OpenDialogs());
        Debug.LogError("engine on fire");
        Assert.Empty(OpenDialogs());
    }
}
