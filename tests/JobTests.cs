/*
 * Tests drive the program's scenes through a simulated host and check what its components and
 * console output show. Each test gets a fresh instance, so the constructor gives it an empty temp
 * data folder, clears the previous scene, captures the console and builds "Start". Input arrives
 * as button clicks, SendMessage gaze events, key presses or stepped frames. Assertions then read
 * components found by name, or search the captured text for tags such as "[url]", "[app]" and
 * "[scene]".
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The engine's state is global, as Unity's is: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene in a new data folder, on the example's scenes, and reads what the run prints.</summary>
public class JobTests
{
    /// <summary>
    /// Receives everything written to the console after the constructor redirects it, including the
    /// output from building "Start".
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        // A new folder per test means stored data, such as the manifest version, never leaks in
        // from an earlier test.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // The builder is unset while the empty scene loads and a frame runs, so that load builds
        // nothing. It is set again before "Start" is built.
        Host.BuildScene = null;
        SceneManager.LoadScene("");
        Frame();
        Host.BuildScene = Program.Build;
        Console.SetOut(output);
        Program.Build("Start");
    }

    static T Get<T>(string name) => Program.Find(name).GetComponent<T>();

    static void Frame() => Host.Frame(Program.FrameTime);

    /// <summary>
    /// Degrees turned about the up axis from world forward to the direction, positive toward +x:
    /// Vector3.right gives 90.
    /// </summary>
    static float Yaw(Vector3 direction) => Vector3.SignedAngle(Vector3.forward, direction, Vector3.up);

    [Fact]
    public void AppButtonStartsTheInstalledAppOrOpensItsDownloadLink()
    {
        Get<Button>("Fire").onClick.Invoke();
        // The first click finds no installed app, so the output holds the app id line and the
        // download link.
        string id = output.ToString().Split('\n').Single(line => line.EndsWith("firevr"));
        Assert.Contains("/FireVR.apk\n", output.ToString());
        Host.InstalledApps.Add(id);
        Get<Button>("Fire").onClick.Invoke();
        Assert.Contains("[app] starts " + id + "\n", output.ToString());
        // Exactly one "[url]" line proves the second click, with the id installed, started the app
        // instead of opening the link again.
        Assert.Single(output.ToString().Split('\n'), line => line.StartsWith("[url]"));
        Assert.Throws<ArgumentException>(() => ApplicationManager.LoadApp(""));
    }

    [Fact]
    public void BlackboardShowsThePositionAndReplacesItsSymbolsAfterTheFrame()
    {
        // Reads the sprite names of the children of "Symbols", in order.
        string[] Symbols() => Program.Find("Symbols").transform.Cast<Transform>().Select(t => t.GetComponent<Image>().sprite.name).ToArray();
        Assert.Equal("Room 1 1", Get<Text>("Label").text + " " + Get<Text>("Index").text);
        Assert.Equal(new[] { "Tree", "River" }, Symbols());
        Get<FillImageEvent>("Point Room 2").onEndfill.Invoke();
        Assert.Equal("Room 2 2", Get<Text>("Label").text + " " + Get<Text>("Index").text);
        // Label, index, location image and teleport target change at once when the point fills.
        // The symbols change only after the next frame.
        Assert.Equal("Room 1 Image", Get<Image>("Location Image").sprite.name);
        Assert.Equal("Room 2", Get<FillImage>("Teleport").roomName);
        Frame();
        Assert.Equal(new[] { "Stone" }, Symbols());
    }

    [Fact]
    public void GazeOnTeleportClosesTheEyeAndLoadsTheRoomButDrainsWhenLeftHalfWay()
    {
        var teleport = Program.Find("Teleport");
        teleport.SendMessage("InteractiveItem_OnOver");
        Program.Wait(1);
        teleport.SendMessage("InteractiveItem_OnOut");
        Program.Wait(1.5f);
        // One second of gaze, then one and a half seconds away, drains the bar fully back to zero.
        Assert.Equal(0, Get<Image>("Teleport").fillAmount);
        teleport.SendMessage("InteractiveItem_OnOver");
        for (int i = 0; i < 21; i++) Frame();
        Assert.False(Get<Animator>("Eye").GetBool("EyeOpen"));
        // The eye is closed, but no scene has loaded yet. The room loads only after the eye's
        // "Beginning" message and one more frame.
        Assert.DoesNotContain("[scene]", output.ToString());
        Program.Find("Eye").SendMessage("Beginning");
        Frame();
        Assert.Equal("Room 1", Get<VideoPlayerController>("Video").fileName);
    }

    [Fact]
    public void AFullBarInvokesItsEventOnceAndEmptiesTheOthers()
    {
        var other = Get<Image>("Point Room 1");
        // The half-filled bar shows that filling another bar empties it.
        other.fillAmount = 0.5f;
        int filled = 0;
        Get<FillImageEvent>("Point Room 2").onEndfill.AddListener(() => filled++);
        Program.Find("Point Room 2").SendMessage("InteractiveItem_OnOver");
        Program.Wait(3);
        Assert.Equal(1, filled);
        Assert.Equal(0, other.fillAmount);
    }

    [Fact]
    public void RoomShowsTheStillThenItsVideoAndPreparesAMissingVideoAgain()
    {
        string folder = Application.persistentDataPath;
        File.WriteAllText(Path.Combine(folder, "Room 1.jpg"), "");
        // Only the still exists on disk, so after loading, the player waits. Writing the video
        // afterwards must lead to it being prepared and played within five seconds.
        JsonUtility.FromJson<VideoFileManifest>("{'videoFiles':[{'videoFileName':'Room 1.jpg'},{'videoFileName':'Room 1.mp4'}]}").Init();
        SceneManager.LoadScene("Room 1");
        Program.Wait(1);
        var player = Get<VideoPlayer>("Video");
        Assert.False(player.isPlaying);
        File.WriteAllText(Path.Combine(folder, "Room 1.mp4"), "");
        Program.Wait(5);
        Assert.True(player.isPlaying);
        Assert.Equal(Path.Combine(folder, "Room 1.mp4"), player.url);
        string text = output.ToString();
        // A lower bound of 0 fails if the still's line is missing, and the upper bound requires it
        // to come before the texture line.
        Assert.InRange(text.IndexOf("Skybox shows Room 1.jpg"), 0, text.IndexOf("Skybox shows Room 1 Texture"));
        Program.Find("Video").SetActive(false);
        Assert.False(player.isPlaying);
    }

    [Fact]
    public void VideoFileIsCurrentUntilItsDateChangesAndAChangedManifestVersionIsMarkedOnce()
    {
        var file = new VideoFile { videoFileName = "Room 1.mp4", creationDate = "2026-12-01 10:00:00" };
        Assert.False(file.IsCurrent);
        file.SetDownloadFinished();
        Assert.True(file.DownloadFinished() && file.IsCurrent);
        file.LastChange = new DateTime(2026, 12, 2, 10, 0, 0);
        Assert.Equal(new DateTime(2026, 12, 2, 10, 0, 0), file.LastChange);
        Assert.False(file.IsCurrent);
        var manifest = JsonUtility.FromJson<VideoFileManifest>("{'manifestVersion':2}");
        manifest.Init();
        // Init must remember the version it saw, because parsing the same version again is not
        // marked as updated.
        Assert.True(manifest.manifestVersionWasUpdated);
        manifest = JsonUtility.FromJson<VideoFileManifest>("{'manifestVersion':2}");
        manifest.Init();
        Assert.False(manifest.manifestVersionWasUpdated);
    }

    [Fact]
    public void InfoBoxGrowsToTheTextUnderTheGazeShrinksASecondAfterAndTogglesToText()
    {
        var info = Program.Find("Info");
        var box = (RectTransform)Program.Find("Box").transform;
        var text = Get<TextMeshProUGUI>("Info Text");
        info.SendMessage("InteractiveItem_OnOver");
        Program.Wait(0.5f);
        Assert.Equal(new Vector2(300, 150), box.sizeDelta);
        Assert.Equal(new Vector3(300, 150, 0), info.GetComponent<BoxCollider>().size);
        Assert.NotEmpty(text.text);
        info.SendMessage("InteractiveItem_OnOut");
        // After 0.9 s the box is still large. By 1.7 s after the gaze left it has shrunk back, and
        // the collider and text follow it.
        Program.Wait(0.9f);
        Assert.Equal(new Vector2(300, 150), box.sizeDelta);
        Program.Wait(0.8f);
        Assert.Equal(new Vector2(100, 100), box.sizeDelta);
        Assert.Equal(new Vector3(100, 100, 0), info.GetComponent<BoxCollider>().size);
        Assert.Empty(text.text);
        info.SendMessage("ChangeToText");
        Assert.False(Program.Find("Info Image").activeSelf);
        Assert.NotEmpty(text.text);
        info.SendMessage("ChangeToText");
        Assert.True(Program.Find("Info Image").activeSelf);
        Assert.Equal(info.transform.position, box.position);
    }

    [Fact]
    public void MapTrailsTheGazePastMapSizeButNotWithinItOrLookingDown()
    {
        var head = Camera.main.transform;
        var map = Program.Find("Map").transform;
        // The cases run in order and the map keeps its yaw between them. Yaw 20 stays within the
        // map's size, and pitch 60 counts as looking down. Yaw 80 drags the map to 50, 30 behind,
        // and yaw -10 then drags it to 20, again 30 behind.
        foreach (var (pitch, yaw, mapYaw) in new[] { (0, 20, 0), (60, 80, 0), (0, 80, 50), (0, -10, 20) })
        {
            head.rotation = Quaternion.Euler(pitch, yaw, 0);
            Frame();
            Assert.Equal(mapYaw, Yaw(map.forward), 2);
        }
    }

    [Fact]
    public void InfoIconStaysOnTheEdgeOfFovSizeAroundTheUserAndShrinksAwayFromItsDirection()
    {
        var head = Camera.main.transform;
        // The head stands off the origin, so the icon's placement must follow the head position,
        // not the world origin.
        head.position = new Vector3(1, 1.7f, 0);
        var icon = Program.Find("Info").transform;
        // Turning 90 either way puts the icon 30 degrees back toward forward, at the same
        // distance. It is larger when facing one way than the other.
        foreach (var (yaw, iconYaw, scale) in new[] { (90, 60, 0.917f), (-90, -60, 0.530f) })
        {
            head.rotation = Quaternion.Euler(0, yaw, 0);
            Frame();
            // The offset is measured from the head's ground point, so the icon's own height counts
            // in the 2.236 distance.
            var offset = icon.position - head.position.WithoutY();
            Assert.Equal(iconYaw, Yaw(offset), 2);
            Assert.Equal(2.236f, offset.magnitude, 2);
            Assert.Equal(scale, icon.localScale.x, 2);
        }
    }

    [Fact]
    public void NumberKeysLoadTheRooms()
    {
        Host.PressKey(KeyCode.Alpha1);
        Frame();
        Assert.Equal("Room 1", Get<VideoPlayerController>("Video").fileName);
        Host.PressKey(KeyCode.Alpha2);
        Frame();
        Assert.Equal("Room 2", Get<VideoPlayerController>("Video").fileName);
    }

    [Fact]
    public void LoadingElementShowsItsProgressAfterAFrame()
    {
        var loading = UnityEngine.Object.FindObjectOfType<LoadingElement>();
        loading.Init("Videos");
        loading.Fill(1, 4);
        Frame();
        Assert.Equal("Videos", Get<TextMeshProUGUI>("Loading Text").text);
        Assert.Equal(0.25f, Get<Image>("Loading Bar").fillAmount);
    }

    [Fact]
    public void ExtensionMethodsTurnScaleAndFlattenVectorsAndKeepAnUnreadableDate()
    {
        Assert.Equal(90, Yaw(Vector3.forward.Rotate(90)), 3);
        Assert.Equal(3, new Vector3(1, 2, 2).NormalizeWithLenght(3).magnitude, 5);
        // The zero vector has no direction to scale and stays zero.
        Assert.Equal(Vector3.zero, Vector3.zero.NormalizeWithLenght(3));
        Assert.Equal(new Vector3(1, 0, 3), new Vector3(1, 2, 3).WithoutY());
        Assert.Equal(new Vector3(1, 5, 3), new Vector3(1, 2, 3).WithY(5));
        // An unreadable string leaves the receiving date unchanged.
        Assert.Equal(new DateTime(2026, 1, 1), new DateTime(2026, 1, 1).StringToDateTime("not a date"));
    }

    [Fact]
    public void IconsRockTheMeshFollowsTheFlagAndSpawnAddsACopy()
    {
        // The flag is static, so it is set back to false before the test ends.
        Test.tastendruck = true;
        Frame();
        Assert.True(Get<MeshRenderer>("Test").enabled);
        Test.tastendruck = false;
        Frame();
        Assert.False(Get<MeshRenderer>("Test").enabled);
        float angle = Program.Find("Ring 2").transform.localEulerAngles.z;
        // IEEERemainder wraps the difference into -180..180, so angles equal up to whole turns
        // pass.
        Assert.InRange(Math.IEEERemainder(angle - Mathf.Sin(Time.time + 1) * 360, 360), -0.01, 0.01);
        Program.Find("Spawner").SendMessage("Spawn");
        // Spawn adds a single copy of the spawner as its child.
        Assert.Equal("Spawner(Clone)", Program.Find("Spawner").transform.Cast<Transform>().Single().name);
    }
}
