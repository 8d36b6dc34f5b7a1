// The scenes of shared/SCENES.md, built by code where Unity would load scene files: only the objects
// that the scripts look up or hold in a public field, with those fields set.
using System;
using System.Collections.Generic;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Program
{
    /// <summary>
    /// Each course is registered as a scene, in this order after Activation and Menu. The lowercase
    /// name is also the folder and file prefix of its lesson videos, and it names the course's
    /// entries under the menus.
    /// </summary>
    static readonly string[] Courses = { "Drawing", "Design", "Culture" };
    /// <summary>
    /// Holds the objects made by path while one scene is being built. Object returns the same
    /// object for the same path, so several Add calls on one path stack their components on a
    /// single object.
    /// </summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    /// <summary>
    /// The order of the Add calls sets the build indices: Activation 0, Menu 1, Drawing 2, Design
    /// 3, Culture 4. Clearing first keeps a second Run from appending the same scenes again and
    /// shifting those indices.
    /// </summary>
    static void RegisterScenes()
    {
        Player.Scenes.Clear();
        Player.Scenes.Add(Scene("Activation", Activation));
        Player.Scenes.Add(Scene("Menu", Menu));
        // The foreach variable is fresh on each pass, so each scene's lambda keeps its own course
        // name.
        foreach (string course in Courses) Player.Scenes.Add(Scene(course, () => Course(course)));
    }

    /// <summary>
    /// Clearing built before each build matters because Player.Load has already marked the last
    /// scene's objects destroyed. Without the clear, Object would hand back those dead objects for
    /// paths that repeat across scenes, such as Canvas/Body/Info/Background.
    /// </summary>
    static KeyValuePair<string, Action> Scene(string name, Action build) => new KeyValuePair<string, Action>(name, () =>
    {
        built.Clear();
        build();
    });

    /// <summary>The object at that path of parent and child names, made with its parents where missing.</summary>
    static GameObject Object(string path)
    {
        if (built.TryGetValue(path, out var made)) return made;
        // For "Canvas/Body/Header", cut is 11: the object is named "Header" and parented under
        // Object("Canvas/Body"), which in turn makes "Canvas" as a root. A path with no '/' gives
        // cut -1 and a root object.
        int cut = path.LastIndexOf('/');
        made = new GameObject(path.Substring(cut + 1));
        if (cut > 0) made.transform.parent = Object(path.Substring(0, cut)).transform;
        return built[path] = made;
    }

    /// <summary>
    /// This always adds a new component, even when the object already has one of that type.
    /// </summary>
    static T Add<T>(string path) where T : Component, new() => Object(path).AddComponent<T>();

    static void Activation()
    {
        var activate = Add<Activate>("Activate");
        activate.phoneNum = Add<Text>("Canvas/Phone");
        activate.serial = Add<Text>("Canvas/Serial");
        activate.inputStrokeColor = new[] { Add<Image>("Canvas/PhoneStroke"), Add<Image>("Canvas/SerialStroke") };
        activate.messageColor = Add<Image>("Canvas/SignMessage");
        // This Text must exist on SignMessage because the ArabicText added next reads and writes
        // the Text of its own object. The Image added before it is not a Text, so
        // GetComponent<Text> finds this one.
        Add<Text>("Canvas/SignMessage");
        activate.signMessage = Add<ArabicText>("Canvas/SignMessage");
        activate.signMessageAimate = Add<Animator>("Canvas/SignMessage");
        activate.signMessageActivate = Object("Canvas/SignMessage");
        activate.resultTest = Add<Text>("Canvas/Result");
        activate.infoMessage = Object("Canvas/Info");
        Add<Animator>("Canvas/Info");
        Add<DisapleOnTap>("Canvas/Info/Background");
        // The panel is hidden while the scene loads, so Player.Load's Wake skips its scripts and
        // GameObject.Find cannot see it. A later SetActive(true) wakes it together with its
        // children.
        activate.infoMessage.SetActive(false);
        // Index 1 is Menu in the order set by RegisterScenes.
        activate.sceneIndex = 1;
    }

    static void Menu()
    {
        Add<MenuManager>("MenuManager");
        Add<BottonsAnimation>("MenuManager").canvasLoad = new[] { Object("CanvasGallary"), Object("Loading") };
        Add<MenuPanalAnimate>("MenuManager").menuButtons = new[]
        {
            Add<Animator>("Canvas/Body/Buttons/Button01"), Add<Animator>("Canvas/Body/Buttons/Button02"), Add<Animator>("Canvas/Body/Buttons/Button03")
        };
        Add<OpenUrl>("MenuManager");
        Add<Quit>("MenuManager");
        Panels();
        foreach (string course in Courses)
        {
            Add<Animator>("Canvas/Body/Courses/" + course);
            Add<MenuAnimator>("Canvas/Body/Courses/" + course);
            Add<Button>($"Canvas/Body/Courses/{course}/Open");
        }
        Add<Animator>("CanvasGallary/SettingMenu");
    }

    /// <summary>The info panel and the course menu, in the menu and in every course.</summary>
    static void Panels()
    {
        Add<DisapleOnTap>("Canvas/Body/Info/Background");
        Add<MenuContainerManager>("Canvas/Body/MenuContainer");
        foreach (string course in Courses)
        {
            string entry = "Canvas/Body/MenuContainer/MenuContainer02/Menu/" + course;
            Add<CouresData>(entry);
            Add<Slider>(entry + "/Progress");
            Add<Text>(entry + "/Percent");
        }
    }

    static void Course(string course)
    {
        const string icons = "Canvas/Body/VideoPlayer/VideoIcons", content = "Canvas/Body/ItemsMenu/Content";
        var manager = Add<Manager>("Manager");
        manager.header = Object("Canvas/Body/Header");
        var vertical = Add<Slider>("Canvas/Body/VideoProgressVertical");
        manager.videoProgressVertical = vertical.gameObject;
        manager.videoPlayer = Object("Canvas/Body/VideoPlayer");
        // The cast holds because every GameObject made here gets a RectTransform as its transform.
        // With these anchors and size, the player spans the top edge at a height of 607.5, and
        // Show prints that layout because it differs from the default.
        var layout = (RectTransform)manager.videoPlayer.transform;
        layout.anchorMin = new Vector2(0, 1);
        layout.anchorMax = new Vector2(1, 1);
        layout.sizeDelta = new Vector2(0, 607.5f);
        Add<OnTap>("Canvas/Body/VideoPlayer/Video").videoIconsAnim = Add<Animator>(icons);
        manager.videoViewer = Add<RawImage>("Canvas/Body/VideoPlayer/Video/VideoViewer").gameObject;

        // The Slider shares its object with the VideoPlayer, so videoSlider below is that same
        // object.
        Add<Slider>(icons + "/VideoProgress");
        var video = Add<VideoPlayer>(icons + "/VideoProgress");
        var player = Add<VideoPlayerUrl>(icons + "/VideoProgress");
        player.video = video;
        player.videoSlider = Object(icons + "/VideoProgress");
        player.videoSliderVertical = vertical;
        player.loadingImage = Object(icons + "/Loading");
        player.playIcon = Add<Image>(icons + "/Play");
        player.videoTime = Add<Text>(icons + "/Time");
        player.videoLength = Add<Text>(icons + "/Length");
        player.downloadButton = Add<Button>(icons + "/Download").gameObject;
        player.downloadProgress = Add<Image>(icons + "/DownloadProgress").gameObject;
        player.downloadWaiting = Object(icons + "/DownloadWaiting");
        player.downloadCompleted = Object(icons + "/DownloadCompleted");
        manager.videoPlayerUrl = player;
        Panels();

        string videos = (Environment.GetEnvironmentVariable("VIDEOS_URL") ?? "http://localhost:8000").TrimEnd('/');
        var lessons = Add<ToggleGroup>(content);
        for (int n = 1; n <= 3; n++)
        {
            string lesson = $"{content}/Lesson{n}", url = $"{videos}/videos/{course.ToLower()}/{course.ToLower()}{n}.mp4";
            var toggle = Add<Toggle>(lesson);
            toggle.group = lessons;
            // The listener ignores on, so switching lessons calls LoadingVideo twice. The group
            // turns the old toggle off first, which loads its URL, and then the new toggle's own
            // event loads the chosen URL last.
            toggle.onValueChanged.AddListener(on => player.LoadingVideo(url));
            Add<ToggleAction>(lesson);
            Add<Image>(lesson + "/Seen");
            Add<Text>(lesson + "/Percent");
            Add<Text>(lesson + "/Title");
            Add<Image>(lesson + "/PlayColor");
            Add<Image>(lesson + "/PlayColor/Play");
        }
        // Of the three courses, only Design gets a DownloadVideos object.
        if (course == "Design") Add<DownloadVideos>("DownloadVideos").videoPlayerUrl = player;
    }
}
