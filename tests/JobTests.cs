// One test per job of shared/JOBS.md (17 is in RuleTests): each runs the built host with a command script and
// checks what it prints.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using LitJson;
using Xunit;

/// <summary>
/// xUnit makes a new instance for every test and disposes it afterwards, so each test ends by
/// deleting the save folders HostRun made while it ran, including those made by Saved.
/// </summary>
public class JobTests : IDisposable
{
    public void Dispose()
    {
        HostRun.Clean();
    }

    /// <summary>
    /// The tests rely on this being the order the level selection numbers the levels: Play(n)
    /// starts Levels[n - 1] (Play(4) gives scene Level_generic in Job03, Play(2) gives
    /// Level_0_first in Job07), and Saved fills results from the front.
    /// </summary>
    static readonly string[] Levels =
    {
        "Level_tutorial", "Level_0_first", "Level_easy", "Level_generic", "Level_3_bases", "Level_the_base",
        "Level_y_cross", "Level_jumping", "Level_labyrinth", "Level_jumpit", "Level_obstacles", "Level_simple_t_base",
        "Level_colony", "Level_2sides", "Level_scary_worm", "Level_solar_farm", "Level_two_towers", "Level_crater_fest",
        "Level_wall_hole", "Level_massive_crater",
    };

    // Plays the first level through on a new save: Play starts it, the tutorial is stepped through, the car drives on.
    const string Tutorial = "wait 1\nclick LevelSelectBtn\nwait 5\ntap 100 300\nwait 0.5\ntap 1100 300\nwait 0.5\n" +
        "touch 100 300 1100 300\nwait 0.5\nrelease\nwait 0.5\nclick TutorialNextBtn\nclick TutorialNextBtn\nclick TutorialNextBtn\nwait 40\n";

    // Opens the level selection (with results saved) and starts level number n (1-based).
    static string Play(int n)
    {
        // The early tap 5 5 keeps the host out of the robot mode that Job19 shows starting without
        // a tap. The level button is named by its two-digit index, so n = 4 clicks #04.
        return "wait 1\ntap 5 5\nclick LevelSelectBtn\nwait 7\nclick #" + n.ToString("00") + "\nwait 1\nclick StartBtn\nwait 1\n";
    }

    // A save folder whose saved data has the first `done` levels finished (20 s, 21 s, ...), changed as given.
    static string Saved(int done, Action<SavedData> change = null)
    {
        var data = new SavedData();
        for (int i = 0; i < done; i++)
        {
            // Level i gets 20 + i seconds, so Saved(2) stores 20 s for Level_tutorial and 21 s for
            // Level_0_first, the 00:20 and 00:21 that Job03 and Job07 expect; a done above 20 runs
            // past Levels and throws.
            data.SaveResult(Levels[i], 20 + i);
        }
        if (change != null)
        {
            // The change runs after the results are stored, so it can alter them, as Job03 does by
            // setting Level_0_first to 30 s.
            change(data);
        }
        string dir = HostRun.NewDir();
        // The PlayerPrefs file holds a string map whose one entry is the data serialized by
        // LitJson, stored as an encoded JSON string under the key json plus the data format
        // version; SavedIn reads the same key back.
        var prefs = new Dictionary<string, string> { { "json" + SavedData.DataFormatVersion, JsonMapper.ToJson(data) } };
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), Newtonsoft.Json.JsonConvert.SerializeObject(prefs));
        return dir;
    }

    // The saved data in the save folder's PlayerPrefs.
    static string SavedIn(string dir)
    {
        // A missing file or key throws here, which fails the calling test.
        var prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
        return prefs["json" + SavedData.DataFormatVersion];
    }

    // What each `screen` command printed, in order.
    static List<string> Screens(string output)
    {
        var screens = new List<string>();
        // Each scene line starts a new listing, and the text, button and image lines after it are
        // added to that listing. Any other printed line is dropped, as are lines before the first
        // scene line. For "scene Menu\n[log] x\ntext A: b\n" the result is the single listing
        // "scene Menu\ntext A: b\n".
        foreach (string line in output.Split('\n'))
        {
            if (line.StartsWith("scene "))
            {
                screens.Add("");
            }
            else if (!(line.StartsWith("text ") || line.StartsWith("button ") || line.StartsWith("image ")) || screens.Count == 0)
            {
                continue;
            }
            screens[screens.Count - 1] += line + "\n";
        }
        return screens;
    }

    static string Scene(string screen)
    {
        // Every listing from Screens begins with its scene line ending in a newline, so this
        // returns that line; an empty string gives "" instead of failing.
        return screen.Length == 0 ? "" : screen.Substring(0, screen.IndexOf('\n'));
    }

    static string SavedJson(string output)
    {
        // The saved data is read from the host's own log: the last line that opens a JSON object
        // with SocialStatus is taken. When there is no such line the result is "", so a Contains
        // check on it fails instead of throwing.
        return HostRun.Lines(output, "[log] {\"SocialStatus\"").LastOrDefault() ?? "";
    }

    [Fact]
    public void Job01_BootLoadsTheMenuAndReadsTheSave()
    {
        string dir = HostRun.NewDir();
        // On an empty save folder the first listing is taken at once, while still in Loading, and
        // the second one a second later, in Menu; the tutorial run that follows is what puts a
        // Level_tutorial result in the save.
        string first = HostRun.Run("screen\nwait 1\nscreen\n" + Tutorial, dir);
        var screens = Screens(first);
        Assert.Equal("scene Loading", Scene(screens[0]));
        Assert.Equal("scene Menu", Scene(screens[1]));
        Assert.Contains("FirstPlayNotifier", screens[1]);
        Assert.Contains("[analytics] screen AppStart", first);
        Assert.Contains("[log] IAP OnInitialized: PASS", first);
        Assert.Contains("[log] Social Auth: True", first);
        Assert.Contains("Level_tutorial", SavedIn(dir));

        // A second run on the same folder checks that the host reads the result back and that the
        // first-play notice no longer shows for this save.
        string second = HostRun.Run("wait 1\nscreen\n", dir);
        Assert.Contains("Level_tutorial", SavedJson(second));
        Assert.Equal("scene Menu", Scene(Screens(second)[0]));
        Assert.DoesNotContain("FirstPlayNotifier", Screens(second)[0]);
    }

    [Fact]
    public void Job02_MainMenuButtonsOpenPanelsAndScenes()
    {
        string output = HostRun.Run("wait 1\ntap 5 5\nscreen\n" +
            "click SettingsBtn\nwait 1\nscreen\nclick LevelSelectBtn\nkey Escape\nclick CloseBtn\nwait 1\n" +
            "click AchievementsBtn\nwait 1\nscreen\nclick CloseBtn\nwait 1\n" +
            "click AboutBtn\nwait 1\nscreen\nclick CloseBtn\nwait 1\nscreen\n" +
            "click MoreGamesBtn\nclick SocialBtn\n" +
            "click VehiclesBtn\nwait 1.5\nscreen\nwait 1.5\nscreen\nclick CloseBtn\nwait 3\nkey Escape\nscreen\n");
        var screens = Screens(output);
        // The script has eight screen commands but only seven listings are expected, so the test
        // counts on the last screen, after Escape back in the menu, printing none.
        Assert.Equal(7, screens.Count);
        Assert.Contains("text Canvas/BuildVersionLabel: v0.1.", screens[0]);
        Assert.Contains("text Canvas/DifficultyLabel: diff: 0.90", screens[0]);
        Assert.Contains("Days left on this pre-release demo.", screens[0]);
        Assert.Contains("SettingsPanel(Clone)", screens[1]);
        Assert.DoesNotContain("button Canvas/Menu/LevelSelectBtn", screens[1]);
        // The settings panel hides the menu buttons, so the LevelSelectBtn click is refused and
        // logged rather than opening the selection.
        Assert.Contains("no button named LevelSelectBtn", output);
        Assert.Contains("AchievementsPanel(Clone)", screens[2]);
        Assert.Contains("AboutPanel(Clone)", screens[3]);
        // Matching only "Panel(Clone)" checks that no panel clone of any kind is left once About
        // is closed.
        Assert.DoesNotContain("Panel(Clone)", screens[4]);
        Assert.Contains("button Canvas/Menu/LevelSelectBtn", screens[4]);
        Assert.Contains("[url] http://publisher.example", output);
        Assert.Contains("[social] achievements UI", output);
        // At 1.5 s after VehiclesBtn the menu is still shown, and at 3 s the Vehicles scene is, so
        // the switch is expected between the two waits.
        Assert.Equal("scene Menu", Scene(screens[5]));
        Assert.Equal("scene Vehicles", Scene(screens[6]));
    }

    [Fact]
    public void Job03_LevelSelectionListsLevelsAndStartsTheChosenOne()
    {
        // The save has two results, with Level_0_first raised to 30 s. StartBtn is clicked before
        // any level is picked, then #04 is clicked plainly, then #04 is clicked again while G is
        // held.
        string output = HostRun.Run("wait 1\ntap 5 5\nclick LevelSelectBtn\nwait 7\nscreen\nclick StartBtn\n" +
            "click #04\nwait 1\nscreen\n" +
            "hold G\nwait 0.1\nclick #04\nunhold G\nwait 1\nscreen\nclick StartBtn\nwait 3\nscreen\n", Saved(2, d => d.LevelResults["Level_0_first"].Time = 30));
        var screens = Screens(output);
        const string panel = "button Canvas/Menu/LevelSelectionPanel(Clone)/";
        const string button = "Canvas/Menu/LevelSelectionPanel(Clone)/LevelButton(Clone)";
        // Cuts out one level button's lines. The cut runs from its Index line up to the next
        // button line, so it holds the text and image lines listed for that button. The two-digit
        // number plus the newline makes the match exact.
        Func<int, string> block = n =>
        {
            string rest = screens[0].Substring(screens[0].IndexOf(button + "/Index: #" + n.ToString("00") + "\n", StringComparison.Ordinal));
            return rest.Substring(0, rest.IndexOf("button ", StringComparison.Ordinal));
        };
        Assert.Equal(20, HostRun.Lines(screens[0], "text " + button + "/Index: #").Length);
        // From the save: #01 at 20 s shows three stars, and #02 at 30 s shows two stars. #03 has
        // no result and no stars, and #04 is locked.
        Assert.Contains("/Result: 00:20\n", block(1));
        Assert.Contains("/StarsBg/Star3 ", block(1));
        Assert.Contains("/Result: 00:30\n", block(2));
        Assert.Contains("/StarsBg/Star2 ", block(2));
        Assert.DoesNotContain("/StarsBg/Star3 ", block(2));
        Assert.Contains("/Result: -\n", block(3));
        Assert.DoesNotContain("Star", block(3));
        Assert.Contains("/Result: locked\n", block(4));
        // Before a level is chosen the panel offers only CloseBtn, and the plain click on the
        // locked #04 leaves it that way. With G held, the click chooses the level and swaps
        // CloseBtn for StartBtn and CancelBtn; Start then loads Level_generic.
        Assert.Contains(panel + "CloseBtn\n", screens[0]);
        Assert.DoesNotContain(panel + "StartBtn\n", screens[0]);
        Assert.Contains("no button named StartBtn", output);
        Assert.DoesNotContain(panel + "StartBtn\n", screens[1]);
        Assert.Contains(panel + "StartBtn\n", screens[2]);
        Assert.Contains(panel + "CancelBtn\n", screens[2]);
        Assert.DoesNotContain(panel + "CloseBtn\n", screens[2]);
        Assert.Equal("scene Level_generic", Scene(screens[3]));
    }

    [Fact]
    public void Job04_SettingsChangeAndSaveTheSavedData()
    {
        string dir = HostRun.NewDir();
        // NextBtn steps the steering setting low, high, off, and PrevBtn steps it back. The last
        // NextBtn therefore leaves it off, which is saved as SteeringSmooth 0. The single ghosts
        // toggle leaves EnableGhosts false.
        string output = HostRun.Run("wait 1\ntap 5 5\nclick SettingsBtn\nwait 1\nscreen\ntoggle GhostsToggle\n" +
            "click NextBtn\nscreen\nclick NextBtn\nscreen\nclick PrevBtn\nscreen\nclick NextBtn\n" +
            "click MusicBtn\nclick SfxBtn\nwait 1\nclick CloseBtn\nwait 6\n", dir);
        var screens = Screens(output);
        Assert.Contains("SteeringSmooth/Selected: low", screens[0]);
        Assert.Contains("SteeringSmooth/Selected: high", screens[1]);
        Assert.Contains("SteeringSmooth/Selected: off", screens[2]);
        Assert.Contains("SteeringSmooth/Selected: high", screens[3]);
        // The text after the last listing covers the Music and Sfx clicks and the Close. Once the
        // menu music is stopped no one-shot may follow, so the Close click after turning effects
        // off must be silent.
        string afterSfx = output.Substring(output.LastIndexOf("scene Menu", StringComparison.Ordinal));
        Assert.Contains("[audio] stop music_menu", afterSfx);
        Assert.DoesNotContain("[audio] one-shot", afterSfx.Substring(afterSfx.IndexOf("[audio] stop music_menu", StringComparison.Ordinal)));

        // A run that only waits loads the save and logs it, which shows what the first run stored.
        string json = SavedJson(HostRun.Run("wait 1\n", dir));
        Assert.Contains("\"SfxEnabled\":false", json);
        Assert.Contains("\"MusicEnabled\":false", json);
        Assert.Contains("\"SteeringSmooth\":0", json);
        Assert.Contains("\"EnableGhosts\":false", json);
    }

    [Fact]
    public void Job05_VehicleSelectionShowsSavesAndDrivesTheVehicle()
    {
        string dir = Saved(5);
        // With five results saved, Play(6) starts the sixth level. After it is driven through,
        // NewCarBtn leads to the vehicles with SpeedCarDisplay shown, and choosing that car
        // returns to the menu and saves vehicle 1.
        string output = HostRun.Run(Play(6) + "wait 40\nclick NewCarBtn\nwait 4\nwhere SpeedCarDisplay(Clone)\nclick SelectBtn\nwait 3\nscreen\n", dir);
        Assert.Contains("SpeedCarDisplay(Clone) at", output);
        Assert.Equal("scene Menu", Scene(Screens(output)[0]));
        Assert.Contains("\"SelectedVehicle\":1", SavedIn(dir));

        // In the second run the next vehicle is locked, so its SelectBtn is missing and the click
        // is refused. The level then starts with SpeedCar, the vehicle saved by the first run.
        output = HostRun.Run("wait 1\ntap 5 5\nclick VehiclesBtn\nwait 4\nwhere SpeedCarDisplay(Clone)\nclick NextBtn\nwait 1\nscreen\n" +
            "click SelectBtn\nclick CloseBtn\nwait 3\n" + Play(3) + "wait 4\nwhere SpeedCar(Clone)\n", dir);
        Assert.Contains("SpeedCarDisplay(Clone) at", output);
        var screens = Screens(output);
        Assert.Contains("text Canvas/UnlockedText: Complete 13 levels to unlock", screens[0]);
        Assert.DoesNotContain("SelectBtn", screens[0]);
        Assert.Contains("no button named SelectBtn", output);
        Assert.Contains("SpeedCar(Clone) at", output);
    }

    [Fact]
    public void Job06_AchievementsCompleteOnceWithAPopUp()
    {
        // The Forklift is the selected vehicle, and GoingPlaces starts at 0.4 progress, which the
        // achievements panel shows as 40%.
        string dir = Saved(2, d =>
        {
            d.SelectedVehicle = VehicleType.Forklift;
            d.AchievementData.Add(new Achievements.AchievementData { Id = AchievementType.GoingPlaces, Progress = 0.4f });
        });
        // Driving the Forklift completes Forkalicious: its event must be logged exactly once and
        // its pop-up must be in the first listing. The two C presses give the air-time check its
        // flight.
        string output = HostRun.Run(Play(3) + "wait 2\nkey C\nwait 0.2\nkey C\nwait 2.8\nscreen\nkey Escape\nwait 0.5\nclick MenuBtn\nwait 3\ntap 5 5\nclick AchievementsBtn\nwait 1\nscreen\n", dir);
        var screens = Screens(output);
        Assert.Single(HostRun.Lines(output, "[analytics] event achievement Forkalicious achieved 1"));
        Assert.Contains("[social] progress ACHIEVEMENT_ID_FORKLIFT 100", output);
        // two debug pushes throw the car, which lands away from where it left the ground
        Assert.Contains(HostRun.Lines(output, "[social] progress ACHIEVEMENT_ID_AIR_TIME "), l => float.Parse(l.Split(' ')[3], System.Globalization.CultureInfo.InvariantCulture) > 0.1);
        Assert.Contains("AchiName: Forkalicious", screens[0]);
        // Progress sits on the second line below each title, since . does not match a newline, so
        // each pattern ties an achievement's title to its own progress.
        Assert.Matches("Title: Forkalicious\n.*\n.*Progress: DONE", screens[1]);
        Assert.Matches("Title: First Steps\n.*\n.*Progress: 0%", screens[1]);
        Assert.Matches("Title: Going Places\n.*\n.*Progress: 40%", screens[1]);
        Assert.Contains("\"Id\":4,\"Achived\":1", SavedJson(HostRun.Run("wait 1\n", dir)));
    }

    [Fact]
    public void Job07_PlayingALevelThroughSavesTheResult()
    {
        string dir = Saved(2);
        // Play(2) starts Level_0_first, whose best from Saved(2) is 21 s, shown as PreviousBest
        // 00:21; NextBtn on the complete panel moves on to Level_easy.
        string output = HostRun.Run(Play(2) + "wait 4\nscreen\nwait 40\nscreen\nclick NextBtn\nwait 4\nscreen\n", dir);
        var screens = Screens(output);
        Assert.Equal("scene Level_0_first", Scene(screens[0]));
        Assert.Contains("text Canvas/Hud/Points: 0", screens[0]);
        Assert.Contains("[audio] play dropship", output);
        // The backreference makes the collected count equal the total for one digit from 1 to 9:
        // 3/3 matches, 2/3 does not.
        Assert.Matches("text Canvas/Hud/Pickups: ([1-9])/\\1\n", screens[1]);
        Assert.Contains("All pickups collected! Head for the pickup zone.", screens[1]);
        Assert.Contains("LevelCompletePanel(Clone)/Result: 00:", screens[1]);
        Assert.Contains("LevelCompletePanel(Clone)/PreviousBest: 00:21", screens[1]);
        Assert.Contains("[log] Pickup complete", output);
        Assert.Equal("scene Level_easy", Scene(screens[2]));
        // The stored time must now be between 1 and 20 s, below the old 21 s, so the new run's
        // result has replaced the saved best.
        Assert.InRange(JsonMapper.ToObject<SavedData>(SavedIn(dir)).GetResult("Level_0_first").Time, 1f, 20f);

        // right, then left, then both held to a stop
        output = HostRun.Run(Play(2) + "wait 4\nwhere TharsisCar(Clone)\ntouch 1100 300\nwait 0.5\nrelease\nwhere TharsisCar(Clone)\n" +
            "touch 100 300\nwait 1\nrelease\nwait 0.5\nwhere TharsisCar(Clone)\ntouch 100 300 1100 300\nwait 1.5\nwhere TharsisCar(Clone)\nwait 0.5\nwhere TharsisCar(Clone)\n", Saved(2));
        // Positions in print order: after the start, after half a second of right touch, and after
        // a second of left touch plus half a second free. The last two are taken half a second
        // apart while both sides are held.
        var at = HostRun.Lines(output, "TharsisCar(Clone) at (").Select(l => Parse(l, "TharsisCar(Clone)")).ToArray();
        Assert.True(at[1][0] > at[0][0] + 1, "a right touch turns right");
        Assert.True(at[2][0] < at[1][0] - 1, "a left touch turns left");
        // Held on both sides, the car must print exactly the same position half a second later,
        // that is, it must have stopped.
        Assert.Equal(at[3], at[4]);
    }

    [Fact]
    public void Job08_WormsHurtAndKillTheStoppedCar()
    {
        // Both sides are held for 90 s, keeping the car braked while worms hurt it, blow it up and
        // bring up the failed panel.
        string output = HostRun.Run(Play(3) + "wait 3\ntouch 100 300 1100 300\nwait 90\nscreen\n", Saved(2));
        var screens = Screens(output);
        Assert.Contains("[audio] one-shot sfx_Hurt", output);
        Assert.Contains("[audio] one-shot sfx_Explosion 1", output);
        Assert.Contains("button Canvas/LevelFailedPanel(Clone)/RetryBtn", screens[0]);
        Assert.Contains("button Canvas/LevelFailedPanel(Clone)/MenuBtn", screens[0]);
    }

    [Fact]
    public void Job09_BoostAndDecoyUnlockChargeAndFire()
    {
        // With one result saved, Level_0_first shows neither button; with three saved, the fourth
        // level shows both.
        string locked = HostRun.Run(Play(2) + "wait 3\nscreen\n", Saved(1));
        Assert.DoesNotContain("BoostBtn", Screens(locked)[0]);
        Assert.DoesNotContain("DecoyBtn", Screens(locked)[0]);

        string output = HostRun.Run(Play(4) + "wait 4\nscreen\nwait 2\nscreen\nclick BoostBtn\nclick DecoyBtn\nwait 0.5\nwhere Decoy(Clone)\nscreen\n", Saved(3));
        var screens = Screens(output);
        // fill=0 followed by a point or comma is a partial charge. So at 4 s the boost is still
        // charging, at 6 s both buttons are full, and after firing the boost is partly charged
        // again.
        Assert.Matches("image Canvas/Hud/BoostBtn fill=0[.,]", screens[0]);
        Assert.Contains("image Canvas/Hud/BoostBtn fill=1\n", screens[1]);
        Assert.Contains("image Canvas/Hud/DecoyBtn fill=1\n", screens[1]);
        Assert.Contains("[audio] one-shot sfx_BoostStart 0.7", output);
        Assert.Contains("[audio] one-shot sfx_DecoyStart 0.5", output);
        Assert.Contains("Decoy(Clone) at", output);
        Assert.Matches("image Canvas/Hud/BoostBtn fill=0[.,]", screens[2]);
    }

    [Fact]
    public void Job10_GhostsReplayTheSavedPath()
    {
        string dir = HostRun.NewDir();
        // A new save plays the tutorial and leaves it by MenuBtn. The recorded path must then be
        // the only Level_tutorial file and hold at least ten times PathEntry.StepSize entries.
        HostRun.Run(Tutorial + "click MenuBtn\nwait 3\n", dir);
        string path = Assert.Single(Directory.GetFiles(dir, "level_Level_tutorial.*.json"));
        var recorded = JsonMapper.ToObject<RecordedPath>(File.ReadAllText(path));
        Assert.True(recorded.pathData.Count >= 10 * PathEntry.StepSize);
        // The ghost object is named after the path's creation date in the invariant culture, so
        // where finds the replay of this recording; its two positions, taken 2 s apart, must
        // differ.
        string ghost = "Ghost " + recorded.creationDate.ToString(System.Globalization.CultureInfo.InvariantCulture);
        string output = HostRun.Run(Play(1) + "wait 3\nwhere " + ghost + "\nwait 2\nwhere " + ghost + "\n", dir);
        var at = HostRun.Lines(output, ghost + " at");
        Assert.Equal(2, at.Length);
        Assert.NotEqual(at[0], at[1]);

        dir = HostRun.NewDir();
        // Turning ghosts off in the settings before the tutorial leaves no path file at all.
        HostRun.Run("wait 1\ntap 5 5\nclick SettingsBtn\nwait 1\ntoggle GhostsToggle\nclick CloseBtn\nwait 1\n" + Tutorial + "click MenuBtn\nwait 3\n", dir);
        Assert.Empty(Directory.GetFiles(dir, "level_*"));
    }

    [Fact]
    public void Job11_PauseStopsTimeAndOffersRetryAndMenu()
    {
        // After GameMenuBtn the points are read, then read again 3 s later; being equal shows that
        // time stood still while paused, and after Resume they must change. RetryBtn restarts
        // Level_easy, and MenuBtn leaves it.
        string output = HostRun.Run(Play(3) + "wait 5\nclick GameMenuBtn\nscreen\nwait 3\nscreen\nclick ResumeBtn\nwait 2\nscreen\n" +
            "key Escape\nwait 0.5\nclick RetryBtn\nwait 3\nscreen\nkey Escape\nwait 0.5\nclick MenuBtn\nwait 3\nscreen\n", Saved(2));
        var screens = Screens(output);
        string points = HostRun.Lines(screens[0], "text Canvas/Hud/Points").Single();
        Assert.Contains("GameMenu(Clone)", screens[0]);
        Assert.Contains(points + "\n", screens[1]);
        Assert.DoesNotContain("GameMenu(Clone)", screens[2]);
        Assert.DoesNotContain(points + "\n", screens[2]);
        Assert.Equal("scene Level_easy", Scene(screens[3]));
        // The level's screen event is logged once for the start and once for the retry, which
        // makes two.
        Assert.Equal(2, HostRun.Lines(output, "[analytics] screen Level_02").Length);
        Assert.Equal("scene Menu", Scene(screens[4]));
    }

    [Fact]
    public void Job12_TutorialStepsOnTapsThenResumesTime()
    {
        // On a new save, LevelSelectBtn goes straight into the tutorial level. The listings catch
        // the tutorial text after each step: the left tap, the right tap, both sides held, and the
        // TutorialNextBtn presses.
        string output = HostRun.Run("wait 1\nclick LevelSelectBtn\nwait 5\nscreen\nwait 2\nscreen\ntap 100 300\nwait 0.5\nscreen\ntap 1100 300\nwait 0.5\nscreen\n" +
            "touch 100 300 1100 300\nwait 0.5\nrelease\nscreen\nclick TutorialNextBtn\nclick TutorialNextBtn\nscreen\nclick TutorialNextBtn\nwait 2\nscreen\n");
        var screens = Screens(output);
        // This gives null when a listing holds no tutorial text, which is expected after the last
        // TutorialNextBtn, and throws if a listing holds two.
        Func<int, string> text = i => HostRun.Lines(screens[i], "text Canvas/TutorialInstantiator/Tutorial(Clone)/Text: ").SingleOrDefault();
        Assert.Equal("scene Level_tutorial", Scene(screens[0]));
        Assert.EndsWith("Tap the left side of the screen to turn left", text(0));
        // Equal points 2 s apart show that time is held while the first step waits for its tap;
        // after the last step the points must change.
        Assert.Equal(HostRun.Lines(screens[0], "text Canvas/Hud/Points"), HostRun.Lines(screens[1], "text Canvas/Hud/Points"));
        Assert.EndsWith("Tap the right side of the screen to turn right", text(2));
        Assert.EndsWith("Hold both sides at once to brake", text(3));
        Assert.EndsWith("Brake while turning to drift around tight corners", text(4));
        Assert.Contains("TutorialNextBtn", screens[4]);
        Assert.EndsWith("Then drive into the pickup zone to finish the level", text(5));
        Assert.Null(text(6));
        Assert.NotEqual(HostRun.Lines(screens[5], "text Canvas/Hud/Points"), HostRun.Lines(screens[6], "text Canvas/Hud/Points"));
    }

    [Fact]
    public void Job13_AdsFollowTheRulesAndReviveTheCar()
    {
        // RetryBtn is pressed 45 s into Level_0_first; exactly one default ad must be logged, and
        // the level must be loaded again.
        string output = HostRun.Run(Play(2) + "wait 45\nclick RetryBtn\nwait 3\nscreen\n", Saved(1));
        Assert.Single(HostRun.Lines(output, "[ads] show default"));
        Assert.Equal("scene Level_0_first", Scene(Screens(output).Last()));

        // The car is killed as in Job08, the wreck is located, and the rewarded ad is watched. The
        // car must come back within 3 units of the wreck, summed over x and z, and the failed
        // panel must be gone.
        output = HostRun.Run(Play(3) + "wait 3\ntouch 100 300 1100 300\nwait 90\nrelease\nwhere CarParts(Clone)\n" +
            "click RewardedAdBtn\nwait 0.5\nclick PlayBtn\nwait 0.1\nwhere TharsisCar(Clone)\nscreen\n", Saved(2));
        Assert.Contains("[ads] show rewardedVideo", output);
        float[] died = Position(output, "CarParts(Clone)"), revived = Position(output, "TharsisCar(Clone)");
        Assert.True(Math.Abs(died[0] - revived[0]) + Math.Abs(died[2] - revived[2]) < 3, "revived away from where it died");
        Assert.DoesNotContain("LevelFailedPanel(Clone)", Screens(output).Last());
    }

    // The position printed by `where NAME`.
    static float[] Position(string output, string name)
    {
        // Single throws unless exactly one such line was printed.
        return Parse(HostRun.Lines(output, name + " at (").Single(), name);
    }

    static float[] Parse(string line, string name)
    {
        // A line reads "NAME at (x, y, z)"; the name plus " at (" is five characters longer than
        // the name. What is left, "x, y, z)", is split at the commas once the bracket is trimmed,
        // and float.Parse accepts the leading spaces. "Main Camera at (1.5, 0, -2)" gives {1.5, 0,
        // -2}.
        return line.Substring(name.Length + 5).TrimEnd(')').Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
    }

    [Fact]
    public void Job14_BuyingNoAdsIsDeclined()
    {
        string dir = HostRun.NewDir();
        // The NoAds button shows $0.99 and the declined purchase opens a dialog; afterwards the
        // save still lists no products.
        string output = HostRun.Run("wait 1\ntap 5 5\nclick SettingsBtn\nwait 1\nscreen\nclick NoAdsBtn\nwait 1\nscreen\n" +
            "click CloseBtn\nwait 1\nscreen\nclick OK\nwait 1\nclick CloseBtn\nwait 1\nscreen\n", dir);
        var screens = Screens(output);
        Assert.Contains("NoAdsBtn/Text: Remove ads $0.99", screens[0]);
        Assert.Contains("text Canvas/Dialog(Clone)/Message: Purchase Failed\\nPurchase Failure Reason: Payment Declined", screens[1]);
        // the open dialog holds the screen: the panel's Close is reached only after OK
        Assert.Single(HostRun.Lines(output, "no button named CloseBtn"));
        Assert.Contains("SettingsPanel(Clone)", screens[2]);
        Assert.DoesNotContain("SettingsPanel(Clone)", screens[3]);
        Assert.DoesNotContain("Dialog(Clone)", screens[3]);
        Assert.Contains("\"IAPProducts\":[]", SavedJson(HostRun.Run("wait 1\n", dir)));
    }

    [Fact]
    public void Job15_PromoBannerShowsWhatTheServerSends()
    {
        // A listener on port 0 gets a free port from the system; it is stopped again so the Python
        // server can take that number.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var start = new ProcessStartInfo("python3") { RedirectStandardOutput = true, UseShellExecute = false };
        // The Python server is started first and its "listening" line is awaited before the host
        // runs. Once it is killed, its remaining output is the log of requests.
        start.ArgumentList.Add(Path.Combine(HostRun.RepoRoot(), "stubs", "promo_server.py"));
        start.ArgumentList.Add(port.ToString());
        using (var server = Process.Start(start))
        {
            try
            {
                Assert.Contains("listening", server.StandardOutput.ReadLine());
                // The host map, handed over as WWW_HOST_MAP, points promobackend.example at the
                // local port. The banner must appear, open its link, and still be shown on return
                // from the vehicles. There must be only one request, and its JSON must give the
                // two saved levels.
                string output = HostRun.Run("wait 3\ntap 5 5\nscreen\nclick PromoBanner\nclick VehiclesBtn\nwait 3\nclick CloseBtn\nwait 3\nscreen\n", Saved(2), "promobackend.example=127.0.0.1:" + port);
                Assert.Contains("button Canvas/FenladexPromoArea/PromoBanner", Screens(output)[0]);
                Assert.Contains("[url] http://fenladex.example/promo", output);
                Assert.Contains("button Canvas/FenladexPromoArea/PromoBanner", Screens(output)[1]);
                server.Kill();
                string request = server.StandardOutput.ReadToEnd();
                Assert.Single(HostRun.Lines(request, "promo request"));
                Assert.Contains("\"gameId\":", request);
                Assert.Contains("\"platform\":\"LinuxEditor\"", request);
                Assert.Contains("\"levels\":2", request);
            }
            finally
            {
                if (!server.HasExited)
                {
                    server.Kill();
                }
            }
        }

        // An image link that answers with what is no image shows no banner.
        var http = new HttpListener();
        // The same port is reused by a listener that answers each POST with a promo whose image is
        // on promobackend.example. Every other request gets an HTML page, so the image fetch gets
        // no picture and no banner may appear.
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        System.Threading.Tasks.Task.Run(() =>
        {
            while (http.IsListening)
            {
                var context = http.GetContext();
                string body = context.Request.HttpMethod == "POST" ? "{\"img\": \"http://promobackend.example/promo.png\", \"url\": \"http://fenladex.example/promo\"}" : "<html>moved</html>";
                context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(body));
                context.Response.Close();
            }
        });
        try
        {
            Assert.DoesNotContain("PromoBanner", Screens(HostRun.Run("wait 3\ntap 5 5\nscreen\n", Saved(2), "promobackend.example=127.0.0.1:" + port))[0]);
        }
        finally
        {
            http.Stop();
        }

        // Without a host map the promo download fails and is logged, and the menu shows no banner.
        string offline = HostRun.Run("wait 3\ntap 5 5\nscreen\n", Saved(2));
        Assert.Contains("[log] Failed to download FenladexPromo error:", offline);
        Assert.DoesNotContain("PromoBanner", Screens(offline)[0]);
    }

    [Fact]
    public void Job16_AudioFollowsTheSceneAndTheSfxSetting()
    {
        // A left touch held for 3 s makes the car corner, which must start friction again after
        // its first stop. Escape and MenuBtn then bring back the menu music.
        string output = HostRun.Run(Play(3) + "wait 4\ntouch 100 300\nwait 3\nrelease\nwait 1\nkey Escape\nwait 0.5\nclick MenuBtn\nwait 3\n", Saved(2));
        Assert.Contains("[audio] play music_menu", output);
        Assert.Contains("[audio] play music_game_base", output);
        Assert.Contains("[audio] play engine", output);
        // past the start-up blip, friction sounds only when the car corners or brakes
        Assert.Contains("[audio] play friction", output.Substring(output.IndexOf("[audio] stop friction", StringComparison.Ordinal)));
        Assert.Contains("[audio] one-shot sfx_Button 1", output);
        // This part starts at the game music, so the menu music has to be played again after it.
        string game = output.Substring(output.IndexOf("[audio] play music_game_base", StringComparison.Ordinal));
        Assert.Contains("[audio] play music_menu", game);

        // With effects off in the save, the same run must log no one-shot sound at all.
        string quiet = HostRun.Run(Play(3) + "wait 4\nkey Escape\nwait 0.5\nclick MenuBtn\nwait 3\n", Saved(2, d => d.SfxEnabled = false));
        Assert.Empty(HostRun.Lines(quiet, "[audio] one-shot"));
    }

    [Fact]
    public void Job18_PreReleaseLabelShowsTheDaysLeft()
    {
        string output = HostRun.Run("wait 1\nscreen\n");
        // The label must read 13 or 14 days with one decimal, accepting either decimal mark, and
        // no link may be opened on the way.
        Assert.Matches("text Canvas/KillSwitch: 1[34][.,][0-9] Days left on this pre-release demo.", Screens(output)[0]);
        Assert.DoesNotContain("[url]", output);
    }

    [Fact]
    public void Job19_RobotModeStartsWithoutATap()
    {
        // Without a tap the host runs by itself: at 7 s it is in the Vehicles scene showing the
        // first car, 5 s later the second car, and 8 s after that it is in a level.
        string output = HostRun.Run("wait 7\nscreen\nwhere TharsisCarDisplay(Clone)\nwait 5\nwhere SpeedCarDisplay(Clone)\nwait 8\nscreen\n");
        var screens = Screens(output);
        Assert.Equal("scene Vehicles", Scene(screens[0]));
        Assert.Contains("TharsisCarDisplay(Clone) at", output);
        Assert.Contains("SpeedCarDisplay(Clone) at", output);
        Assert.StartsWith("scene Level_", Scene(screens[1]));

        // A tap in the first seconds keeps the host in the menu and leaves no robot-detect object
        // on screen.
        string human = HostRun.Run("wait 2\ntap 5 5\nwait 8\nscreen\n");
        Assert.Equal("scene Menu", Scene(Screens(human)[0]));
        Assert.DoesNotContain("TestRobotDetect", Screens(human)[0]);
    }

    [Fact]
    public void Job20_CamerasFollowTilesRecycleAndTheOutroScrolls()
    {
        // A ground tile is located at 2 s and 7 s into Level_0_first, and the car and camera at 4
        // s and 7 s. C then throws the car, and its position is taken 3 s later.
        string output = HostRun.Run(Play(2) + "wait 2\nwhere GroundTile(Clone)\nwait 2\nwhere TharsisCar(Clone)\nwhere Main Camera\n" +
            "wait 3\nwhere GroundTile(Clone)\nwhere TharsisCar(Clone)\nwhere Main Camera\nkey C\nwait 3\nwhere TharsisCar(Clone)\n", Saved(2));
        var tiles = HostRun.Lines(output, "GroundTile(Clone) at (").Select(l => Parse(l, "GroundTile(Clone)")).ToArray();
        var cars = HostRun.Lines(output, "TharsisCar(Clone) at (").Select(l => Parse(l, "TharsisCar(Clone)")).ToArray();
        var cams = HostRun.Lines(output, "Main Camera at (").Select(l => Parse(l, "Main Camera")).ToArray();
        Assert.True(cars[1][2] - cars[0][2] > 30, "the car drives ahead");
        // While the car moves more than 30 units, the gap between camera and car changes by at
        // most 2, and the camera stays up to 40 units behind the car.
        Assert.InRange((cams[1][2] - cars[1][2]) - (cams[0][2] - cars[0][2]), -2f, 2f);
        Assert.InRange(cams[1][2] - cars[1][2], -40f, 0f);
        // A tile the car has passed must be moved more than 200 units forward.
        Assert.True(tiles[1][2] > tiles[0][2] + 200, "a ground tile left behind moves ahead of the car");
        // Three seconds after the push the car must be back near the ground, between 0 and 1.5
        // high.
        Assert.InRange(cars[2][1], 0f, 1.5f);

        // the last level leads to the Outro, whose ground scrolls in a loop and whose level list starts a level
        output = HostRun.Run(Play(20) + "wait 50\nclick NextBtn\nwait 4\nscreen\nwhere GroundTile(Clone)\nwait 60\nwhere GroundTile(Clone)\nclick Level_easy\nwait 4\nscreen\n", Saved(19));
        var screens = Screens(output);
        Assert.Equal("scene Outro", Scene(screens[0]));
        tiles = HostRun.Lines(output, "GroundTile(Clone) at (").Select(l => Parse(l, "GroundTile(Clone)")).ToArray();
        // After 60 s the tile must be no more than 30 units behind its first position and below
        // 200, so the Outro ground keeps looping instead of running away.
        Assert.InRange(tiles[1][2], tiles[0][2] - 30, 200f);
        Assert.Equal("scene Level_easy", Scene(screens[1]));
    }
}
