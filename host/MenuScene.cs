// The example host's builder of the "Menu" scene: the camera rig, the planet with its level craters, and the canvas
// with the main menu, its panels (as prefabs) and labels.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class MenuScene
{
    public static void Build()
    {
        // Camera rig: the camera and its look target move between 5 keyframes (0 menu, 1 level select, 2 intro,
        // 3 panels, 4 vehicles); the camera keeps looking at the target.
        GameObject rig = Kit.Obj("MenuCameraAnim");
        MenuCameraAnim cameraAnim = Kit.Add<MenuCameraAnim>(rig);
        Kit.Add<CameraController>(rig);
        Camera cam = Kit.MainCamera(rig.transform);
        GameObject camObj = cam.gameObject;
        CameraCorners corners = Kit.Add<CameraCorners>(camObj);
        GameObject target = Kit.Obj("CamTarget", rig.transform);
        GameObject up = Kit.Obj("CamUp", rig.transform);
        up.transform.position = new Vector3(0, 100, 0);
        LookAndUp look = Kit.Add<LookAndUp>(camObj);
        look.LookAt = target.transform;
        look.Up = up.transform;
        cameraAnim.Cam = cam;
        cameraAnim.CamTarget = target.transform;
        Keys(camObj, new Vector3(-20, 6, -22), new Vector3(-25, 3, 0), new Vector3(-60, 30, -60), new Vector3(-16, 10, -20), new Vector3(0, 30, -30));
        Keys(target, Vector3.zero, new Vector3(-10, 0, -1), Vector3.zero, new Vector3(0, 4, 0), Vector3.zero);

        MenuPlanet planet = BuildPlanet();

        GameObject corner = Kit.Obj("CornerMoon");
        AlignToCorner align = Kit.Add<AlignToCorner>(corner);
        align.Corners = corners;
        align.Corner = CameraCorners.CornerType.TopRight;
        align.PositionOffset = new Vector3(-2, -2, 0);

        GameObject canvas = Kit.Obj("Canvas");
        canvas.tag = Tags.Canvas;
        Kit.Rect(canvas, 1280, 720);
        Kit.Add<Canvas>(canvas);

        GameObject menuObj = Kit.Obj("Menu", canvas.transform);
        Kit.Rect(menuObj, 1280, 720);
        Menu menu = Kit.Add<Menu>(menuObj);
        menu.LevelSelectBtn = MenuBtn("LevelSelectBtn", menuObj, "Play");
        menu.SettingsBtn = MenuBtn("SettingsBtn", menuObj, "Settings");
        menu.VehiclesBtn = MenuBtn("VehiclesBtn", menuObj, "Vehicles");
        menu.AchievementsBtn = MenuBtn("AchievementsBtn", menuObj, "Achievements");
        menu.MoreGamesBtn = MenuBtn("MoreGamesBtn", menuObj, "More games");
        menu.AboutBtn = MenuBtn("AboutBtn", menuObj, "About");
        menu.SocialBtn = MenuBtn("SocialBtn", menuObj, null);
        menu.GooglePlayServicesSprite = Kit.Spr("google_play_games");
        Text title = Kit.Label("Title", menuObj.transform, "Main menu");
        Anim(title.gameObject);
        menu.HideObjects = new List<GameObject> { title.gameObject };
        menu.CameraAnim = cameraAnim;
        menu.Planet = planet;
        menu.LevelSelectionPanel = LevelSelectionPanel();
        menu.AchievementsPanel = AchievementsPanel();
        menu.SettingsPanel = SettingsPanel();
        menu.AboutPanel = AboutPanel();

        Kit.Add<BuildVersionLabel>(Kit.Label("BuildVersionLabel", canvas.transform, "").gameObject).Format = "v{0}";
        Kit.Add<DifficultyLabel>(Kit.Label("DifficultyLabel", canvas.transform, "").gameObject);
        Kit.Add<KillSwitch>(Kit.Label("KillSwitch", canvas.transform, "").gameObject);
        GameObject effect = Kit.Obj("TextEffectAnimator", canvas.transform);
        TextEffectAnimator animator = Kit.Add<TextEffectAnimator>(effect);
        animator.SpeedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(2, 0));
        Kit.Label("Text", effect.transform, "Beta").material = Kit.Mat("text_effect");
        Kit.Add<FirstPlayNotifier>(Kit.Label("FirstPlayNotifier", canvas.transform, "Tap Play to start!").gameObject);
        Kit.Add<ToggleOnLevelesCompleted>(Kit.Label("AllLevelsDone", canvas.transform, "All levels complete!").gameObject).LevelCount = 20;

        GameObject promo = Kit.Obj("FenladexPromoArea", canvas.transform);
        Kit.Add<BannerArea>(promo);
        GameObject banner = Kit.Obj("PromoBanner", promo.transform);
        Kit.Rect(banner, 400, 100);
        FenladexPromoArea promoArea = Kit.Add<FenladexPromoArea>(promo);
        promoArea.ImageContainer = Kit.Add<RawImage>(banner);
        promoArea.Button = Kit.Add<Button>(banner);
        banner.SetActive(false);

        GameObject robot = Kit.Obj("TestRobotDetect", canvas.transform);
        Kit.Add<TestRobotDetect>(robot);
        Kit.Label("Text", robot.transform, "");
    }

    // A KeyframedTransform with the 5 positions, placed at the first.
    static void Keys(GameObject go, params Vector3[] positions)
    {
        KeyframedTransform keys = Kit.Add<KeyframedTransform>(go);
        keys.Keyframes = new List<KeyframedTransform.Keyframe>();
        foreach (Vector3 pos in positions)
        {
            keys.Keyframes.Add(new KeyframedTransform.Keyframe { Pos = pos, Rot = Quaternion.identity });
        }
        go.transform.position = positions[0];
    }

    static MenuPlanet BuildPlanet()
    {
        GameObject root = Kit.Obj("MenuPlanet");
        MenuPlanet planet = Kit.Add<MenuPlanet>(root);
        GameObject sphere = Kit.Obj("Planet", root.transform);
        Kit.Add<MeshRenderer>(sphere).material = Kit.Mat("planet");
        SphereCollider collider = Kit.Add<SphereCollider>(sphere);
        collider.radius = 10;
        planet.Planet = sphere;
        planet.PlanetCollider = collider;
        planet.Ring = Kit.Obj("Ring", root.transform);
        Kit.Add<MeshRenderer>(planet.Ring).material = Kit.Mat("ring");
        GameObject crater = Kit.Prefab("Crater");
        Kit.Add<MeshRenderer>(Kit.Obj("CraterMesh", crater.transform)).material = Kit.Mat("crater");
        planet.CraterPrefabs = new[] { crater };
        GameObject rock = Kit.Prefab("Decoration");
        Kit.Add<MeshRenderer>(Kit.Obj("RockMesh", rock.transform)).material = Kit.Mat("rock");
        planet.DecorationPrefabs = new[] { rock };
        return planet;
    }

    static Button MenuBtn(string name, GameObject parent, string label)
    {
        Button button = Kit.Btn(name, parent.transform, label);
        Anim(button.gameObject);
        Kit.Add<ButtonTapAudio>(button.gameObject);
        return button;
    }

    // The in/out animation the game's code starts on buttons and panels.
    public static ScaleInOut Anim(GameObject go)
    {
        ScaleInOut anim = Kit.Add<ScaleInOut>(go);
        anim.From = Vector3.zero;
        anim.Duration = 0.3f;
        return anim;
    }

    static GameObject Panel(string name)
    {
        GameObject panel = Kit.Prefab(name);
        Kit.Rect(panel, 1280, 720);
        return panel;
    }

    static Button Close(GameObject panel, string name = "CloseBtn")
    {
        Button close = Kit.Btn(name, panel.transform, "Close");
        Kit.Add<CloseButton>(close.gameObject).Target = panel;
        Kit.Add<ButtonTapAudio>(close.gameObject);
        return close;
    }

    static GameObject LevelSelectionPanel()
    {
        GameObject panel = Panel("LevelSelectionPanel");
        LevelSelectionPanel select = Kit.Add<LevelSelectionPanel>(panel);
        select.CloseBtn = Close(panel);
        Anim(select.CloseBtn.gameObject);
        select.CancelBtn = Kit.Btn("CancelBtn", panel.transform, "Cancel");
        Anim(select.CancelBtn.gameObject);
        select.StartBtn = Kit.Btn("StartBtn", panel.transform, "Start");
        Anim(select.StartBtn.gameObject);

        GameObject btn = Kit.Prefab("LevelButton");
        Kit.Rect(btn, 120, 120);
        Kit.Add<CanvasGroup>(btn);
        Anim(btn);
        Image bg = Kit.Add<Image>(btn);
        LevelButton level = Kit.Add<LevelButton>(btn);
        level.Btn = Kit.Add<Button>(btn);
        level.IdleColor = Color.white;
        level.LockedColor = Color.gray;
        level.SelectedColor = Color.yellow;
        level.LevelIndexText = Kit.Label("Index", btn.transform, "#00");
        level.LevelNameText = Kit.Label("Name", btn.transform, "");
        level.ResultText = Kit.Label("Result", btn.transform, "-");
        Image open = Kit.Add<Image>(Kit.Obj("Unlocked", btn.transform));
        level.Imgs = new[] { bg, open };
        level.StarsBg = Kit.Obj("StarsBg", btn.transform);
        Kit.Add<Image>(level.StarsBg);
        level.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            level.Stars[i] = Kit.Obj("Star" + (i + 1), level.StarsBg.transform);
            Kit.Add<Image>(level.Stars[i]).sprite = Kit.Spr("star");
        }
        select.LevelBtnPrefab = btn;
        return panel;
    }

    static GameObject AchievementsPanel()
    {
        GameObject panel = Panel("AchievementsPanel");
        AchievementsPanel achievements = Kit.Add<AchievementsPanel>(panel);
        achievements.UnachievedColor = Color.gray;
        GameObject entries = Kit.Obj("Entries", panel.transform);
        achievements.EntriesContainer = Kit.Rect(entries, 1000, 600);
        achievements.ArrowLeft = Kit.Obj("ArrowLeft", panel.transform);
        achievements.ArrowRight = Kit.Obj("ArrowRight", panel.transform);
        Close(panel);

        GameObject entry = Kit.Prefab("AchievementEntry");
        Kit.Rect(entry, 360, 80);
        Kit.Add<Image>(entry);
        Kit.Label("Title", entry.transform, "");
        Kit.Label("Description", entry.transform, "");
        Kit.Label("Progress", entry.transform, "");
        ScaleInOut scale = Anim(entry);
        scale.Duration = 0.25f;
        achievements.EntryPrefab = entry;
        return panel;
    }

    static GameObject SettingsPanel()
    {
        GameObject panel = Panel("SettingsPanel");
        SettingsPanel settings = Kit.Add<SettingsPanel>(panel);
        GameObject ghosts = Kit.Obj("GhostsToggle", panel.transform);
        settings.GhostsToggle = Kit.Add<Toggle>(ghosts);
        Kit.Label("Label", ghosts.transform, "Ghosts");

        GameObject steering = Kit.Obj("SteeringSmooth", panel.transform);
        OptionSelector selector = Kit.Add<OptionSelector>(steering);
        selector.TitleText = Kit.Label("Title", steering.transform, "");
        selector.SelectedText = Kit.Label("Selected", steering.transform, "");
        selector.PrevBtn = Kit.Btn("PrevBtn", steering.transform, "<");
        selector.NextBtn = Kit.Btn("NextBtn", steering.transform, ">");
        settings.SteeringSmooth = selector;
        settings.ReloadPurchasesBtn = Kit.Btn("ReloadPurchasesBtn", panel.transform, "Restore purchases");

        AudioBtn(panel, "MusicBtn", AudioButton.AudioGroup.Music);
        AudioBtn(panel, "SfxBtn", AudioButton.AudioGroup.Sfx);

        Button noAds = Kit.Btn("NoAdsBtn", panel.transform, "");
        IAPButton iap = Kit.Add<IAPButton>(noAds.gameObject);
        iap.ProductId = ProductId.NoAds;
        iap.HideOnBuy = true;
        iap.TextKey = "remove_ads";
        Close(panel);
        return panel;
    }

    static void AudioBtn(GameObject panel, string name, AudioButton.AudioGroup group)
    {
        Button button = Kit.Btn(name, panel.transform);
        AudioButton audio = Kit.Add<AudioButton>(button.gameObject);
        audio.Type = group;
        audio.Icon = Kit.Add<Image>(Kit.Obj("Icon", button.transform));
        audio.Icon.sprite = Kit.Spr(group.ToString().ToLower() + "_on");
        audio.OffStateSprite = Kit.Spr(group.ToString().ToLower() + "_off");
    }

    static GameObject AboutPanel()
    {
        GameObject panel = Panel("AboutPanel");
        Kit.Label("Text", panel.transform, "A game by fenladex.");
        Close(panel);
        return panel;
    }
}
