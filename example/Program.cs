// The example: does the host's part that Unity does on the headset. It builds the scenes as the scene
// files would, runs frames and feeds in the user's actions, one a line on standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 0.1f;
    static readonly List<GameObject> built = new List<GameObject>();

    public static void Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : "example/data";
        Application.persistentDataPath = Path.GetFullPath(data);
        Host.BuildScene = Build;
        Build("Start");

        var manifest = JsonUtility.FromJson<VideoFileManifest>(File.ReadAllText(Path.Combine(data, "manifest.json")));
        manifest.Init();
        Console.WriteLine("Manifest version updated: " + manifest.manifestVersionWasUpdated);
        // Stands in for the downloader, which is not part of this code: the files that lie in DATA are done.
        var loading = Object.FindObjectOfType<LoadingElement>();
        loading.Init("Videos");
        int ready = 0;
        foreach (var file in manifest.videoFiles)
        {
            bool current = file.IsCurrent;
            Console.WriteLine($"{file.videoFileName}: download finished {file.DownloadFinished()}, current {current}");
            if (!current && File.Exists(file.GetVideoPath()))
            {
                file.SetDownloadFinished();
                current = true;
            }
            if (current)
                loading.Fill(++ready, manifest.videoFiles.Count);
        }

        GameObject gazed = null;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = string.Join(" ", words.Skip(1));
            try
            {
                switch (words.FirstOrDefault())
                {
                    case "look":
                        Camera.main.transform.rotation = Quaternion.Euler(Number(words[2]), Number(words[1]), 0);
                        Console.WriteLine("The head looks along " + Camera.main.transform.forward);
                        break;
                    case "gaze":
                        var target = rest == "" ? null : Need(rest);
                        if (gazed) gazed.SendMessage("InteractiveItem_OnOut");
                        gazed = target;
                        gazed?.SendMessage("InteractiveItem_OnOver");
                        Console.WriteLine(gazed ? "The gaze is on " + rest : "The gaze is off");
                        break;
                    case "key":
                        Host.PressKey(rest == "1" ? KeyCode.Alpha1 : rest == "2" ? KeyCode.Alpha2 : throw new ArgumentException("Only keys 1 and 2 are used"));
                        Console.WriteLine($"Key {rest} is pressed");
                        break;
                    case "click":
                        (Need(rest).GetComponent<Button>() ?? throw new ArgumentException(rest + " has no Button")).onClick.Invoke();
                        Console.WriteLine(rest + " is clicked");
                        break;
                    case "menu":
                        Need(string.Join(" ", words.Skip(1).SkipLast(1))).SendMessage(words.Last());
                        Console.WriteLine($"{words.Last()} is sent to {string.Join(" ", words.Skip(1).SkipLast(1))}");
                        break;
                    case "flag":
                        Test.tastendruck = rest == "on";
                        Console.WriteLine("Test.tastendruck is " + Test.tastendruck);
                        break;
                    case "install":
                        Host.InstalledApps.Add(rest);
                        Console.WriteLine(rest + " is installed");
                        break;
                    case "wait":
                        for (int i = (int)Math.Round(Number(rest) / FrameTime); i > 0; i--)
                            Frame();
                        Console.WriteLine($"Time is {Time.time:F1} s");
                        break;
                    case "show":
                        Show(Need(rest));
                        break;
                    default:
                        throw new ArgumentException($"Unknown command \"{line}\"");
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
        // Unity saves PlayerPrefs on quitting.
        PlayerPrefs.Save();
        Console.WriteLine("Quit");
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>An active object of that name, or one that the scene file holds.</summary>
    public static GameObject Find(string name) => GameObject.Find(name) ?? built.LastOrDefault(g => g && g.name == name);

    static GameObject Need(string name) => Find(name) ?? throw new ArgumentException($"There is no object \"{name}\"");

    /// <summary>Runs a frame; when the eye's Animator has EyeOpen false, its close animation ends and its event calls Beginning.</summary>
    public static void Frame()
    {
        Host.Frame(FrameTime);
        var eye = Object.FindObjectOfType<Animator>();
        if (eye && !eye.GetBool("EyeOpen"))
            eye.gameObject.SendMessage("Beginning");
    }

    static void Show(GameObject go)
    {
        var t = go.transform;
        Console.WriteLine($"{go.name}: active {go.activeInHierarchy}, position {t.position}, rotation {t.rotation.eulerAngles}, scale {t.localScale}");
        Console.WriteLine("  children: " + string.Join(", ", t.Cast<Transform>().Select(c => c.name)));
        foreach (var c in go.GetComponents<Component>().Where(c => c.GetType() != typeof(Transform)))
        {
            var members = c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => m is FieldInfo || m is PropertyInfo p && p.GetIndexParameters().Length == 0);
            Console.WriteLine($"  {c.GetType().Name}: " + string.Join(", ", members.Select(m => m.Name + " " + Value(c, m))));
        }
    }

    static string Value(Component c, MemberInfo member)
    {
        try
        {
            object value = member is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)member).GetValue(c);
            return value is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : value?.ToString() ?? "null";
        }
        catch (TargetInvocationException e)
        {
            return e.InnerException.GetType().Name;
        }
    }

    /// <summary>Builds the scene as its file would: objects inactive, fields set, then activated.</summary>
    public static void Build(string scene)
    {
        built.Clear();
        var user = Add("User");
        var head = Add("Main Camera", user);
        head.AddComponent<Camera>();
        var eye = Add("Eye");
        eye.AddComponent<Animator>().SetBool("EyeOpen", true);
        eye.AddComponent<EyeController>();
        Add("Scene Switcher").AddComponent<SceneSwitcher>();
        if (scene == "Start")
            BuildStart(head);
        else
        {
            var video = Add("Video").AddComponent<VideoPlayerController>();
            video.fileName = scene;
            video.skybox = new Material { name = "Skybox" };
            video.rendertexture = new RenderTexture(4096, 2048, 0) { name = scene + " Texture" };
        }
        foreach (var root in built.Where(g => g.transform.parent == null).ToList())
            root.SetActive(true);
    }

    static void BuildStart(GameObject head)
    {
        var clips = Asset<AudioClipSO>("Clips");
        clips.hoverClip = Asset<AudioClip>("Hover");
        clips.switchLevel = Asset<AudioClip>("Switch Level");
        var room1 = Position("Room 1", 1, Asset<Sprite>("Room 1 Image"), "Tree", "River");
        var room2 = Position("Room 2", 2, null, "Stone");

        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var symbol = Add("Symbol", prefabs);
        symbol.AddComponent<Image>();

        var board = Add("Blackboard");
        var blackboard = board.AddComponent<Blackboard>();
        blackboard.teleportPosition = room1;
        Set(blackboard, "locationImage", Add("Location Image", board).AddComponent<Image>());
        Set(blackboard, "locationLable", Add("Label", board).AddComponent<Text>());
        Set(blackboard, "locationLableIndex", Add("Index", board).AddComponent<Text>());
        Set(blackboard, "locationSymbols", Add("Symbols", board).transform);
        Set(blackboard, "locationSymbol", symbol);
        var teleport = Add("Teleport", board);
        var fill = teleport.AddComponent<FillImage>();
        fill.audioClips = clips;
        fill.fillImage = Bar(teleport);
        Set(blackboard, "fillImage", fill);

        var map = Add("Map");
        map.AddComponent<MapController>().camera = head.transform;
        foreach (var position in new[] { room1, room2 })
        {
            var point = Add("Point " + position.name, map);
            var bar = point.AddComponent<FillImageEvent>();
            bar.audioClips = clips;
            bar.fillImage = Bar(point);
            bar.onEndfill.AddListener(() => blackboard.SetNewTeleportPosition(position));
        }
        var standort = Add("Standort", map);
        standort.AddComponent<StandortIcon>().images = new[] { Add("Ring 1", standort).AddComponent<Image>(), Add("Ring 2", standort).AddComponent<Image>() };

        foreach (var app in new[] { "Fire", "Water" })
        {
            var button = Add(app);
            button.AddComponent<Button>();
            var info = Asset<AppInfoSO>(app);
            info.appName = app;
            Set(button.AddComponent<AppButton>(), "appInfoSO", info);
        }

        var icon = Add("Info");
        icon.transform.position = new Vector3(1, 0, 2);
        icon.AddComponent<InfoIcon>();
        icon.AddComponent<BoxCollider>();
        var textBox = icon.AddComponent<TextBox>();
        var infoText = Asset<InfoTextSO>("Info Text");
        infoText.infoText = "Look at a location point to choose it, then at Teleport to go there.";
        infoText.rect = new Rect(0, 0, 300, 150);
        Set(textBox, "infoTextSO", infoText);
        var box = Add("Box", icon, typeof(RectTransform));
        ((RectTransform)box.transform).sizeDelta = new Vector2(100, 100);
        Set(textBox, "infoBox", box.transform);
        Set(textBox, "infoImage", Add("Info Image", box).AddComponent<Image>());
        Set(textBox, "textGUI", Add("Info Text", box).AddComponent<TextMeshProUGUI>());

        var loading = Add("Loading").AddComponent<LoadingElement>();
        loading.textElement = Add("Loading Text", loading.gameObject).AddComponent<TextMeshProUGUI>();
        loading.fillImage = Bar(Add("Loading Bar", loading.gameObject));

        var test = Add("Test");
        test.AddComponent<MeshRenderer>();
        test.AddComponent<Test>();
        Add("Spawner").AddComponent<InstantiateTest>();
        Add("Aktivate On Awake").AddComponent<AktivateOnAwake>();
    }

    /// <summary>A root starts inactive; a child under it is active in itself.</summary>
    static GameObject Add(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent) go.transform.parent = parent.transform; else go.SetActive(false);
        built.Add(go);
        return go;
    }

    static T Asset<T>(string name) where T : Object, new() => new T { name = name };

    static Image Bar(GameObject go)
    {
        var image = go.AddComponent<Image>();
        image.fillAmount = 0;
        return image;
    }

    static TeleportPositionSO Position(string room, int index, Sprite image, params string[] symbols)
    {
        var position = Asset<TeleportPositionSO>(room);
        position.roomName = room;
        position.lableIndex = index;
        position.locationImage = image;
        position.locationSymboles = symbols.Select(s =>
        {
            var symbol = Asset<LocationSymbolSO>(s);
            symbol.positiv = Asset<Sprite>(s);
            return symbol;
        }).ToArray();
        return position;
    }

    /// <summary>Sets a field as the inspector does, private ones too.</summary>
    static void Set(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
}
