// The example host: the level scenes' canvas (Hud, its panels, tutorial).
using UnityEngine;
using UnityEngine.UI;

static partial class LevelScene
{
    static void BuildCanvas(int pickups)
    {
        var canvas = UI("Canvas", null);
        canvas.tag = Tags.Canvas;
        Kit.Add<Canvas>(canvas);
        var ct = canvas.transform;

        var hudGo = UI("Hud", ct);
        var hud = Kit.Add<Hud>(hudGo);
        var ht = hudGo.transform;
        hud.HealthColors = new Gradient();
        hud.HealthColors.SetKeys(
            new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1) },
            new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        hud.HealthMeter = Img("HealthMeter", ht);
        hud.HealthIcons = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            hud.HealthIcons[i] = Img("HealthIcon" + i, ht);
        }
        hud.Pickups = Kit.Label("Pickups", ht, "0/" + pickups);
        hud.Points = Kit.Label("Points", ht, "0.0");
        hud.PointsBest = Kit.Label("PointsBest", ht, "");
        hud.PointsYPosNoBest = 300;
        hud.DamageOverlay = Img("DamageOverlay", ht);
        hud.DamageOverlay.gameObject.SetActive(false);
        hud.IntroFadeIn = Img("IntroFadeIn", ht);
        hud.GameMenuButton = Kit.Btn("GameMenuBtn", ht, "||");
        Kit.Add<ScaleInOut>(hud.GameMenuButton.gameObject);

        var boost = Kit.Btn("BoostBtn", ht, "Boost");
        var bb = Kit.Add<BoostButton>(boost.gameObject);
        bb.ReadyIcon = Kit.Spr("boost_ready");
        bb.ReadyImage = Img("Ready", boost.transform);
        Kit.Add<ScaleInOut>(boost.gameObject);
        var decoy = Kit.Btn("DecoyBtn", ht, "Decoy");
        var db = Kit.Add<DecoyButton>(decoy.gameObject);
        db.ReadyIcon = Kit.Spr("decoy_ready");
        db.ReadyImage = Img("Ready", decoy.transform);
        Kit.Add<ScaleInOut>(decoy.gameObject);

        var mapGo = UI("MiniMap", ht);
        Kit.Add<ScaleInOut>(mapGo);
        var mm = Kit.Add<MiniMap>(mapGo);
        mm.Map = UI("Map", mapGo.transform).GetComponent<RectTransform>();
        mm.Map.sizeDelta = new Vector2(200, 200);
        mm.CarIndicator = UI("CarIndicator", mapGo.transform).GetComponent<RectTransform>();
        mm.PickupIndicatorPrefab = UIPrefab("MapPickup", true);
        mm.PickupZoneIndicatorPrefab = UIPrefab("MapZone", true);

        var poiGo = UI("PointsOfInterestIndicators", ht);
        poiGo.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        var poi = Kit.Add<PointsOfInterestIndicators>(poiGo);
        poi.MiniMap = mm;
        poi.IndicatorPrefab = UIPrefab("PickupIndicator", true);
        poi.IndicatorZonePrefab = UIPrefab("ZoneIndicator", true);

        hud.HideOnMenu = new System.Collections.Generic.List<GameObject> { hud.GameMenuButton.gameObject, boost.gameObject, decoy.gameObject, mapGo };

        hud.GameMenuPrefab = GameMenuPrefab();
        hud.QuickMessagePrefab = UIPrefab("QuickMessage", false);
        Kit.Label("Text", hud.QuickMessagePrefab.transform, "");
        hud.LevelCompletePrefab = LevelCompletePrefab();
        hud.GameOverPrefab = LevelFailedPrefab();

        var tutorial = UI("TutorialInstantiator", ct);
        Kit.Add<TutorialInstantiator>(tutorial).TutorialPrefab = TutorialPrefab();

        Kit.Add<FollowTouch>(UI("TouchFx", ct)).UseFenladexInput = true;
    }

    static GameObject GameMenuPrefab()
    {
        var go = UIPrefab("GameMenu", false);
        var t = go.transform;
        Kit.Label("Title", t, "Paused");
        var gm = Kit.Add<GameMenu>(go);
        gm.MenuBtn = Kit.Btn("MenuBtn", t, "Menu");
        gm.RetryBtn = Kit.Btn("RetryBtn", t, "Retry");
        var resume = Kit.Btn("ResumeBtn", t, "Resume");
        Kit.Add<CloseButton>(resume.gameObject).Target = go;
        return go;
    }

    static GameObject LevelCompletePrefab()
    {
        var go = UIPrefab("LevelCompletePanel", false);
        var t = go.transform;
        Kit.Label("Title", t, "Level complete");
        var p = Kit.Add<LevelCompletePanel>(go);
        p.NextLevelBtn = Kit.Btn("NextBtn", t, "Next");
        p.RetryBtn = Kit.Btn("RetryBtn", t, "Retry");
        p.MenuBtn = Kit.Btn("MenuBtn", t, "Menu");
        p.Result = Kit.Label("Result", t, "");
        p.PreviousBest = Kit.Label("PreviousBest", t, "");
        p.NewCarGfx = UI("NewCarGfx", t);
        Kit.Add<NewCarButton>(Kit.Btn("NewCarBtn", p.NewCarGfx.transform, "New car!").gameObject);
        p.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            p.Stars[i] = Img("Star" + i, t).gameObject;
        }
        return go;
    }

    static GameObject LevelFailedPrefab()
    {
        var go = UIPrefab("LevelFailedPanel", false);
        var t = go.transform;
        Kit.Label("Title", t, "Game over");
        var p = Kit.Add<LevelFailedPanel>(go);
        p.RetryBtn = Kit.Btn("RetryBtn", t, "Retry");
        p.MenuBtn = Kit.Btn("MenuBtn", t, "Menu");
        p.RewardedAdBtn = Kit.Btn("RewardedAdBtn", t, "Revive");

        var popup = UIPrefab("RewardedAdInfo", false);
        var info = Kit.Add<RewardedAdInfo>(popup);
        info.Background = Img("Background", popup.transform);
        Kit.Label("Text", popup.transform, "Watch an ad to continue");
        info.PlayBtn = Kit.Btn("PlayBtn", popup.transform, "Watch ad");
        p.RewardedAdPopupPrefab = popup;
        return go;
    }

    static GameObject TutorialPrefab()
    {
        var go = UIPrefab("Tutorial", false);
        var t = go.transform;
        var tut = Kit.Add<Tutorial>(go);
        tut.Text = Kit.Label("Text", t, "");
        tut.NextBtn = Kit.Btn("TutorialNextBtn", t, "Next");
        string[] frames = { "TurnLeft", "TurnRight", "Brake", "Drift", "Pickups", "PickupZone" };
        tut.Frames = new GameObject[frames.Length];
        for (int i = 0; i < frames.Length; i++)
        {
            tut.Frames[i] = UI("Frame" + frames[i], t);
            Img("Picture", tut.Frames[i].transform);
        }
        var step = Kit.Add<TutorialPickupStep>(tut.Frames[4]);
        step.IndicatorHighlightPrefab = UIPrefab("IndicatorHighlight", true);
        step.BgMaterial = Kit.Mat("TutorialBg");
        return go;
    }

    static GameObject UI(string name, Transform parent)
    {
        var go = Kit.Obj(name, parent);
        if (go.GetComponent<RectTransform>() == null)
        {
            go.AddComponent<RectTransform>();
        }
        return go;
    }

    static GameObject UIPrefab(string name, bool image)
    {
        var go = UI(name, EngineHost.PrefabHolder);
        if (image)
        {
            Kit.Add<Image>(go);
        }
        return go;
    }

    static Image Img(string name, Transform parent)
    {
        return Kit.Add<Image>(UI(name, parent));
    }
}
