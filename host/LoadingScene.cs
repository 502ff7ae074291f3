// The example host's builder of the boot scene "Loading": the kept Global object with the game's services, then the
// loader that opens the Menu.
using System;
using System.Collections.Generic;
using Achievements;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class LoadingScene
{
    public static void Build()
    {
        GameObject global = Kit.Obj("Global");
        global.tag = Tags.GlobalGameObject;
        Kit.Add<Startup>(global);
        Kit.Add<Persistent>(global);
        Kit.Set(Kit.Add<LevelMap>(global), "levelNames", new List<string>(LevelScene.Names));
        Kit.Add<SceneLoader>(global);
        GenericDialogManager dialogs = Kit.Add<GenericDialogManager>(global);
        dialogs.DialogPrefab = DialogPrefab();
        dialogs.LoadingScreenPrefab = LoadingScreenPrefab();
        Kit.Add<fenladex.input.TouchInputV2>(global);
        Kit.Add<EventSystem>(global);
        GoogleAnalyticsV4 google = Kit.Add<GoogleAnalyticsV4>(global);
        Kit.Add<TrackingWrapper>(global).Google = google;
        Kit.Add<SocialWrapper>(global);
        Purchaser purchaser = Kit.Add<Purchaser>(global);
        GameObject spinner = Kit.Prefab("LoadingSpinner");
        Kit.Rect(spinner, 100, 100);
        Kit.Add<Image>(spinner).sprite = Kit.Spr("spinner");
        purchaser.LoadingSpinnerPrefab = spinner;
        Kit.Add<InterstitialHelper>(global);
        AchievementsManager achievements = Kit.Add<AchievementsManager>(global);
        achievements.AchievedPrefab = AchievementPopupPrefab();
        achievements.AchievementConf = new List<AchievementData>();
        foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
        {
            achievements.AchievementConf.Add(new AchievementData { Id = type });
        }
        Kit.Add<ExceptionInformer>(global);

        GameObject sfx = Kit.Obj("sfx", global.transform);
        Kit.Add<AudioSource>(sfx);
        AudioMap map = Kit.Add<AudioMap>(sfx);
        var clips = new Dictionary<AudioPlayer.ID, AudioClip>();
        foreach (AudioPlayer.ID id in Enum.GetValues(typeof(AudioPlayer.ID)))
        {
            clips[id] = Kit.Clip("sfx_" + id);
        }
        Kit.Map(map, clips);
        Kit.Add<AudioPlayer>(sfx);

        GameObject music = Kit.Obj("music", global.transform);
        AudioSource musicBase = Kit.Add<AudioSource>(music);
        Kit.Add<AudioLowPassFilter>(music).enabled = false;
        AudioSource musicAction = Kit.Add<AudioSource>(music);
        MusicPlayer player = Kit.Add<MusicPlayer>(music);
        player.MenuMusic = Kit.Clip("music_menu");
        player.GameMusicBase = Kit.Clip("music_game_base");
        player.GameMusicAction = Kit.Clip("music_game_action");
        player.MusicBase = musicBase;
        player.MusicAction = musicAction;
        player.VolumeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        GameObject canvas = Kit.Obj("Canvas");
        canvas.tag = Tags.Canvas;
        Kit.Rect(canvas, 1280, 720);
        Kit.Add<Canvas>(canvas);
        Kit.Add<Image>(Kit.Obj("Splash", canvas.transform)).sprite = Kit.Spr("splash");

        Kit.Add<LoadScene>(Kit.Obj("LoadScene")).Scene = "Menu";
        GameObject preload = Kit.Prefab("PreloadEffect");
        Kit.Add<ParticleSystem>(preload);
        Kit.Add<PreloaderInstantiator>(Kit.Obj("PreloaderInstantiator")).Prefabs = new List<GameObject> { preload };
    }

    // A message box: a full-screen backdrop that takes every touch, holding the box, "Message" text and an OK button
    // that closes it.
    static GameObject DialogPrefab()
    {
        GameObject dialog = Kit.Prefab("Dialog");
        Kit.Rect(dialog, 1280, 720);
        Kit.Add<Image>(dialog);
        Kit.Add<ModalBackdrop>(dialog);
        GameObject box = Kit.Obj("Box", dialog.transform);
        Kit.Rect(box, 600, 300);
        Kit.Add<Image>(box);
        Kit.Label("Message", dialog.transform, "");
        Button ok = Kit.Btn("OkBtn", dialog.transform, "OK");
        Kit.Add<CloseButton>(ok.gameObject).Target = dialog;
        return dialog;
    }

    // The loading screen: a "Bg" backdrop and a three-frame spinner.
    static GameObject LoadingScreenPrefab()
    {
        GameObject screen = Kit.Prefab("LoadingScreen");
        Kit.Rect(screen, 1280, 720);
        Kit.Add<Image>(Kit.Obj("Bg", screen.transform)).sprite = Kit.Spr("loading_bg");
        GameObject dots = Kit.Obj("Dots", screen.transform);
        var frames = new GameObject[3];
        for (int i = 0; i < frames.Length; i++)
        {
            frames[i] = Kit.Label("Frame" + (i + 1), dots.transform, "Loading" + new string('.', i + 1)).gameObject;
            frames[i].SetActive(i == 0);
        }
        GameObjectStepAnim anim = Kit.Add<GameObjectStepAnim>(dots);
        anim.Frames = frames;
        anim.FrameDuration = 0.3f;
        return screen;
    }

    static GameObject AchievementPopupPrefab()
    {
        GameObject popup = Kit.Prefab("AchievementPopup");
        Kit.Rect(popup, 400, 100);
        Kit.Add<Image>(popup).sprite = Kit.Spr("achievement_bg");
        Kit.Label("AchiName", popup.transform, "");
        Kit.Add<AchievementBox>(popup).Progress = Kit.Obj("Progress", popup.transform).transform;
        return popup;
    }
}
