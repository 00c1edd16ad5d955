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

/// <summary>
/// Builds the Start scene, marks video files already on disk, then runs commands until standard
/// input ends. Host.BuildScene points back at Build, so a scene that a script loads is rebuilt
/// here.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds per frame, so wait 1 runs 10 frames.
    /// </summary>
    public const float FrameTime = 0.1f;
    /// <summary>
    /// Every object the latest Build made through Add. Find searches it for objects that
    /// GameObject.Find skips because they are inactive.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();
    /// <summary>
    /// The object that last got InteractiveItem_OnOver; it gets InteractiveItem_OnOut before the
    /// gaze moves on.
    /// </summary>
    static GameObject gazed;

    public static void Main(string[] args)
    {
        string data = args.Length > 0 ? args[0] : "example/data";
        // Set before Build, since scripts wake during Build and PlayerPrefs reads its file from
        // this folder.
        Application.persistentDataPath = Path.GetFullPath(data);
        // Without this, a LoadScene would destroy the old objects and build nothing.
        Host.BuildScene = Build;
        Build("Start");

        // A missing or malformed manifest ends the program, since Main catches only command
        // errors.
        var manifest = JsonUtility.FromJson<VideoFileManifest>(File.ReadAllText(Path.Combine(data, "manifest.json")));
        manifest.Init();
        Console.WriteLine("Manifest version updated: " + manifest.manifestVersionWasUpdated);
        // Stands in for the downloader, which is not part of this code: the files that lie in DATA are done.
        var loading = Object.FindObjectOfType<LoadingElement>();
        loading.Init("Videos");
        int ready = 0;
        // A file counts as ready when it is current, or when its video already exists at its path,
        // which marks it finished. With three files of which only the second is missing, Fill gets
        // (1, 3) and then (2, 3).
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

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2);
            // A bad name, number or argument count prints its message and the loop goes on. An
            // empty line gives the verb "" and so the unknown-command message.
            try
            {
                Console.WriteLine(Act(words[0], words.Length > 1 ? words[1].Trim() : ""));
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

    /// <summary>Does one of the user's actions and says what it did.</summary>
    static string Act(string verb, string rest)
    {
        // Only look and menu use these words; the other verbs take rest whole, so names may hold
        // spaces.
        string[] words = rest.Split(' ');
        switch (verb)
        {
            case "look":
                // The first number turns the head about y and the second about x, so look 90 0
                // faces along (1, 0, 0). A missing second number throws an
                // IndexOutOfRangeException, which Main catches.
                Camera.main.transform.rotation = Quaternion.Euler(Number(words[1]), Number(words[0]), 0);
                return "The head looks along " + Camera.main.transform.forward;
            case "gaze":
                // Need runs first, so an unknown name throws and leaves the old gaze as it was. An
                // empty rest clears the gaze.
                var target = rest == "" ? null : Need(rest);
                if (gazed) gazed.SendMessage("InteractiveItem_OnOut");
                gazed = target;
                gazed?.SendMessage("InteractiveItem_OnOver");
                return "The gaze is on " + (rest == "" ? "nothing" : rest);
            case "key":
                // The key reaches GetKeyDown only during the next frame, so a wait must follow.
                Host.PressKey(rest == "1" ? KeyCode.Alpha1 : rest == "2" ? KeyCode.Alpha2 : throw new ArgumentException("Only keys 1 and 2 are used"));
                return "Pressed key " + rest;
            // Runs the listeners at once, between frames; any scene they load waits for the end of
            // the next frame.
            case "click":
                (Need(rest).GetComponent<Button>() ?? throw new ArgumentException(rest + " has no Button")).onClick.Invoke();
                return "Clicked " + rest;
            case "menu":
                // The last word is the message and the rest is the name: menu Point Room 1 OnClick
                // sends OnClick to Point Room 1.
                string name = string.Join(" ", words.SkipLast(1));
                Need(name).SendMessage(words.Last());
                return $"Sent {words.Last()} to {name}";
            case "flag":
                Test.tastendruck = rest == "on";
                return "Test.tastendruck is " + Test.tastendruck;
            case "install":
                Host.InstalledApps.Add(rest);
                return "Installed " + rest;
            case "wait":
                Wait(Number(rest));
                return $"Time is {Time.time:F1} s";
            case "show":
                return Show(Need(rest));
        }
        throw new ArgumentException($"Unknown command \"{verb}\"");
    }

    /// <summary>
    /// Invariant culture, so 0.5 means a half on any system.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>An active object of that name, or one that the scene file holds.</summary>
    public static GameObject Find(string name) => GameObject.Find(name) ?? built.LastOrDefault(g => g && g.name == name);

    static GameObject Need(string name) => Find(name) ?? throw new ArgumentException($"There is no object \"{name}\"");

    /// <summary>Runs a frame; when the eye's Animator has EyeOpen false, its close animation ends and its event calls Beginning.</summary>
    public static void Frame()
    {
        Host.Frame(FrameTime);
        // Build puts an Animator only on Eye. While EyeOpen stays false, Beginning is sent again
        // every frame.
        var eye = Object.FindObjectOfType<Animator>();
        if (eye && !eye.GetBool("EyeOpen"))
            eye.gameObject.SendMessage("Beginning");
    }

    /// <summary>Runs frames for that many seconds.</summary>
    public static void Wait(float seconds)
    {
        // Halves round to even: wait 0.25 gives 2.5 and so 2 frames. A negative time runs none.
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            Frame();
    }

    /// <summary>
    /// Lists each non-Transform component's public fields and properties declared by its own class,
    /// so inherited ones such as enabled are left out.
    /// </summary>
    static string Show(GameObject go)
    {
        var t = go.transform;
        return $"{go.name}: active {go.activeInHierarchy}, position {t.position}, rotation {t.rotation.eulerAngles}, scale {t.localScale}"
            + "\n  children: " + string.Join(", ", t.Cast<Transform>().Select(c => c.name))
            + string.Concat(go.GetComponents<Component>().Where(c => c.GetType() != typeof(Transform)).Select(c => $"\n  {c.GetType().Name}: "
                + string.Join(", ", c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(m => m is FieldInfo || m is PropertyInfo)
                    .Select(m => m.Name + " " + Value(m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c))))));
    }

    /// <summary>
    /// An array prints as, for example, [Tree (LocationSymbolSO), River (LocationSymbolSO)].
    /// </summary>
    static string Value(object value) => value is Array a ? "[" + string.Join(", ", a.Cast<object>()) + "]" : value?.ToString() ?? "null";

    /// <summary>Builds the scene as its file would: objects inactive, fields set, then activated.</summary>
    public static void Build(string scene)
    {
        // On a scene load, Host has already destroyed the old objects.
        built.Clear();
        var user = Add("User");
        var head = Add("Main Camera", user);
        head.AddComponent<Camera>();
        head.transform.position = new Vector3(0, 1.7f, 0);
        var eye = Add("Eye");
        // EyeOpen starts true, so Frame sends no Beginning until something sets it false.
        eye.AddComponent<Animator>().SetBool("EyeOpen", true);
        eye.AddComponent<EyeController>();
        Add("Scene Switcher").AddComponent<SceneSwitcher>();
        if (scene == "Start")
            BuildStart(head);
        else
        {
            // Any scene name but Start is taken as a video file name. These fields are set while
            // Video is inactive, so they are in place when it wakes.
            var video = Add("Video").AddComponent<VideoPlayerController>();
            video.fileName = scene;
            video.skybox = new Material { name = "Skybox" };
            video.rendertexture = new RenderTexture(4096, 2048, 0) { name = scene + " Texture" };
        }
        // The roots are collected before any of them is activated, and their children wake with
        // them. Prefabs was made without Add, so Symbol stays asleep, yet Find still reaches it.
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
        // A new object starts active, and this one is no Add root that Build activates.
        prefabs.SetActive(false);
        var symbol = Add("Symbol", prefabs);
        symbol.AddComponent<Image>();

        var board = Add("Blackboard");
        var blackboard = board.AddComponent<Blackboard>();
        blackboard.teleportPosition = room1;
        // Each field name must match exactly, or GetField gives null and Set throws.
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
            // Each pass has its own position, so each point's listener sets its own room.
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
        infoText.infoText = "Choose a location on the map, then teleport.";
        infoText.rect = new Rect(0, 0, 300, 150);
        Set(textBox, "infoTextSO", infoText);
        // Passing RectTransform gives the object the RectTransform that the cast below needs.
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
        // AddComponent wakes a script at once on an active object, so roots start inactive and
        // their fields can be set first.
        if (parent) go.transform.parent = parent.transform; else go.SetActive(false);
        built.Add(go);
        return go;
    }

    /// <summary>
    /// These are not GameObjects, so Find and FindObjectOfType never return them.
    /// </summary>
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
