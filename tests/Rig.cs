// The in-process tests' rig: a fresh engine stand-in, save folder and captured output per test, and the few
// service objects of the Loading scene's "Global" that the rules under test look up through Dependencies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public abstract class Rig : IDisposable
{
    const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    readonly StringWriter output = new StringWriter();
    readonly TextWriter stdout = Console.Out;
    protected readonly string SaveDir;
    protected GameObject Global, Canvas;

    protected Rig()
    {
        SaveDir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveDir);
        Fresh();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Fresh();
        Console.SetOut(stdout);
        try { Directory.Delete(SaveDir, true); } catch (IOException) { }
    }

    // Clears the engine and the static state that outlives EngineHost.Reset: the game's registry and event
    // dispatcher, the store connection and the log event.
    protected static void Fresh()
    {
        EngineHost.Reset();
        ((IDictionary)typeof(Dependencies).GetField("registry", Any).GetValue(null)).Clear();
        typeof(MeventDispatcher<Mevent>).GetField("instance", Any).SetValue(null, null);
        typeof(Purchaser).GetField("m_StoreController", Any).SetValue(null, null);
        typeof(Purchaser).GetField("m_StoreExtensionProvider", Any).SetValue(null, null);
        typeof(Application).GetField("logMessageReceived", Any).SetValue(null, null);
    }

    // Everything printed since the last call.
    protected string Out()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    protected static int Count(string text, string part)
    {
        int n = 0;
        for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + 1, StringComparison.Ordinal))
        {
            n++;
        }
        return n;
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Frame();
        }
    }

    protected static GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    protected static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(EngineHost.PrefabHolder, false);
        return go;
    }

    protected static T Get<T>() { return Dependencies.Get<T>(); }

    protected static void SetProperty(object target, string name, object value)
    {
        target.GetType().GetProperty(name, Any).SetValue(target, value);
    }

    protected static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, Any).SetValue(target, value);
    }

    // The kept Global object (inactive until Start() so that fields are set before Awake, as in a scene), the canvas,
    // the dialog prefab, and an sfx player with a clip for every id.
    protected void Services(params string[] levels)
    {
        Canvas = Obj("Canvas");
        Canvas.tag = "Canvas";
        Global = Obj("Global");
        Global.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(Global);
        UnityEngine.Object.DontDestroyOnLoad(Canvas);
        Global.AddComponent<Persistent>();
        Global.AddComponent<LevelMap>().LevelNames.AddRange(levels);
        Global.AddComponent<SceneLoader>();
        var dialogs = Global.AddComponent<GenericDialogManager>();
        dialogs.DialogPrefab = Prefab("Dialog");
        Obj("Message", dialogs.DialogPrefab).AddComponent<Text>();
        var ok = Obj("OkBtn", dialogs.DialogPrefab);
        ok.AddComponent<Button>();
        ok.AddComponent<CloseButton>().Target = dialogs.DialogPrefab;
        dialogs.LoadingScreenPrefab = Prefab("LoadingScreen");
        Obj("Bg", dialogs.LoadingScreenPrefab);
        Global.AddComponent<TrackingWrapper>().Google = Global.AddComponent<GoogleAnalyticsV4>();
        Global.AddComponent<SocialWrapper>();
        var sfx = Obj("sfx", Global);
        sfx.AddComponent<AudioSource>();
        var map = sfx.AddComponent<AudioMap>();
        foreach (AudioPlayer.ID id in Enum.GetValues(typeof(AudioPlayer.ID)))
        {
            map.Entries.Add(new fenladex.ObjectMap<AudioPlayer.ID, AudioClip>.Entry { Key = id, Value = new AudioClip { name = "sfx_" + id } });
        }
        sfx.AddComponent<AudioPlayer>();
    }

    protected void Start()
    {
        Global.SetActive(true);
        EngineHost.Frame();
    }

    // The message texts of the dialogs open on the canvas, in opening order.
    protected List<string> OpenDialogs()
    {
        return Canvas.GetComponentsInChildren<Text>().Where(t => t.name == "Message").Select(t => t.text).ToList();
    }

    protected void CloseDialog()
    {
        EngineHost.Frame();
        Canvas.GetComponentsInChildren<Button>().First(b => b.name == "OkBtn").onClick.Invoke();
        EngineHost.Frame();
    }

    // A player car as the level's vehicle prefab carries it, minus the driving parts the rule does not use.
    protected static Player Car()
    {
        var car = Obj("Car");
        car.SetActive(false);
        var player = car.AddComponent<Player>();
        car.AddComponent<fenladex.CarController>().enabled = false;
        player.UseHealthRecharge = true;
        car.SetActive(true);
        return player;
    }
}
