/*
 * Builds each scene's objects in code for the host example. Register maps scene names to builder
 * delegates on Host, and each builder creates GameObjects and wires the fields of the scene
 * scripts. The Objects region helpers give every UI object a RectTransform plus the components
 * those scripts look up, such as the Image TapButton reads or the Text SongGridview fills. Songs
 * and ExampleClip are read when a scene is built, so they must be set before that scene loads.
 */
using System;
using CalsaLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of each scene: the objects that a scene file would hold, with just what the
/// scripts look up or bind. A reference field gets an object named after it; buttons that raise
/// events are named after them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Song scene's own list (none ship; tests may give some).
    /// </summary>
    public static SongInfo[] Songs = new SongInfo[0];

    /// <summary>
    /// The song of the "Example" scene.
    /// </summary>
    public static AudioClip ExampleClip;

    /// <summary>
    /// Each name is the key Host.Load takes; Program.Main loads "Splash" unless its first argument
    /// names another one.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Splash", BuildSplash);
        Host.RegisterScene("Menu", BuildMenu);
        Host.RegisterScene("Option", BuildOption);
        Host.RegisterScene("Song", BuildSong);
        Host.RegisterScene("DeviceSongs", BuildDeviceSongs);
        Host.RegisterScene("Play", BuildPlay);
        // ExampleClip is read when this scene is built; Main sets it from its second argument,
        // otherwise it stays null.
        Host.RegisterScene("Example", () =>
        {
            var go = new GameObject("Example");
            go.AddComponent<ExampleController>().audioClip = ExampleClip;
            go.AddComponent<DriverInfo>();
        });
        Host.RegisterScene("Basic", () => new GameObject("Basic").AddComponent<BasicController>());
    }

    #region Scenes
    /// <summary>
    /// The services, kept across scenes, and the loading overlay.
    /// </summary>
    static void BuildSplash()
    {
        new GameObject("GCLogger").AddComponent<GCLogger>();
        new GameObject("GCPlay").AddComponent<GCPlay>().logLevel = GLogLevel.Info | GLogLevel.Warning | GLogLevel.Error;
        var audio = new GameObject("GCAudio").AddComponent<GCAudio>();
        audio.isPlayOnStart = true;
        audio.isLoop = true;
        // The placeholder holds 44100 * 30 = 1,323,000 mono samples at 44100 Hz, i.e. 30 seconds
        // of audio.
        audio.playlist.Add(new GAudioItem { name = "Placeholder", clip = AudioClip.Create("Placeholder", 44100 * 30, 1, 44100, false) });
        new GameObject("SceneManager").AddComponent<SceneManager>();
        new GameObject("ActionCenter").AddComponent<ActionCenter>();
        new GameObject("GameSetting").AddComponent<GameSetting>();
        new GameObject("GCAdmob").AddComponent<GCAdmob>();

        var rhythmObject = new GameObject("RhythmController");
        var config = new RhythmConfig();
        // Each band's node is made and registered through Host.Prefab, and the config keeps its
        // FrameNode as the lane's template.
        config.lowerNode = Note("LowerNode", FreqBand.Lower);
        config.midNode = Note("MidNode", FreqBand.Mid);
        config.highNode = Note("HighNode", FreqBand.High);
        // Lanes sit at x = -2, 0 and 2 under the controller object and run from y = 10 down to y =
        // 0, so each lane's begin and end are 10 units apart.
        config.lowerStartPosition = Point("lowerStartPosition", rhythmObject, -2, 10);
        config.lowerEndPosition = Point("lowerEndPosition", rhythmObject, -2, 0);
        config.midStartPosition = Point("midStartPosition", rhythmObject, 0, 10);
        config.midEndPosition = Point("midEndPosition", rhythmObject, 0, 0);
        config.highStartPosition = Point("highStartPosition", rhythmObject, 2, 10);
        config.highEndPosition = Point("highEndPosition", rhythmObject, 2, 0);
        rhythmObject.AddComponent<RhythmController>().config = config;

        var overlay = UI("Loading", null);
        var loader = overlay.AddComponent<SceneLoader>();
        loader.bg = UI("bg", overlay.transform).AddComponent<Image>();
        // An alpha of 0.8 lets 20% of what lies under the overlay show through.
        loader.bg.color = new Color(0, 0, 0, 0.8f);
        loader.icon = UI("icon", overlay.transform);
        loader.actText = UI("actText", overlay.transform).AddComponent<Text>();
        loader.titleText = UI("titleText", overlay.transform).AddComponent<Text>();

        new GameObject("SplashScene").AddComponent<SplashScene>();
        Label("title", null, "CalsaLio");
    }

    static void BuildMenu()
    {
        new GameObject("MenuScene").AddComponent<MenuScene>();
        EventButton("Play", null, GameEvents.PlayOnMenu);
        EventButton("Option", null, GameEvents.OptionOnMenu);
    }

    static void BuildOption()
    {
        var scene = new GameObject("OptionScene").AddComponent<OptionScene>();
        scene.musicSlider = UI("Music", null).AddComponent<Slider>();
        scene.soundSlider = UI("Sound", null).AddComponent<Slider>();
        scene.effectToggle = UI("Effect", null).AddComponent<Toggle>();
        scene.vibrateToggle = UI("Vibrate", null).AddComponent<Toggle>();
        EventButton("Back", null, GameEvents.Back);
    }

    static void BuildSong()
    {
        var scene = new GameObject("SongScene").AddComponent<SongScene>();
        // Songs is read at build time, so tests must assign it before the Song scene is built.
        scene.songs = Songs;
        scene.songGridView = Grid();
        // A plain Button with no UIEventButton; SongScene.Start adds its click listener instead.
        scene.deviceSongsButton = Button("DeviceSongs", null);
        EventButton("Back", null, GameEvents.Back);
    }

    static void BuildDeviceSongs()
    {
        new GameObject("ListSongScene").AddComponent<ListSongScene>().songGridView = Grid();
        EventButton("Back", null, GameEvents.Back);
    }

    static void BuildPlay()
    {
        var scene = new GameObject("PlayScene").AddComponent<PlayScene>();
        scene.pauseButton = EventButton("Pause", null, GameEvents.PauseGame);
        // Only the sprite names are set; these Sprite objects carry no image.
        scene.pauseButton.spriteState = new SpriteState { pressedSprite = Sprite("Resume"), disabledSprite = Sprite("Pause") };
        scene.autoLower = Button("AutoLower", null);
        scene.autoMid = Button("AutoMid", null);
        scene.autoHigh = Button("AutoHigh", null);
        scene.scoreText = Label("scoreText", null, "0");
        scene.comboText = Label("comboText", null, "x1");
        scene.playPercent = UI("playPercent", null).AddComponent<Slider>();
        scene.lowerTapButton = Lane("Lower", FreqBand.Lower);
        scene.midTapButton = Lane("Mid", FreqBand.Mid);
        scene.highTapButton = Lane("High", FreqBand.High);
        // Rating sprites go in order Bad, Good, Great, Perfect.
        scene.textSprites = new[] { Sprite("Bad"), Sprite("Good"), Sprite("Great"), Sprite("Perfect") };

        // The dialog's labels and buttons are its children, so deactivating it below hides them
        // all until the dialog is activated again.
        var pause = UI("pauseDialog", null);
        scene.pauseDialog = (RectTransform)pause.transform;
        scene.pauseGameDialogUI.songTitle = Label("songTitle", pause.transform, "");
        scene.pauseGameDialogUI.completed = Label("completed", pause.transform, "");
        EventButton("Replay", pause.transform, GameEvents.Replay);
        EventButton("NewGame", pause.transform, GameEvents.NewGame);
        EventButton("Back", pause.transform, GameEvents.Back);
        pause.SetActive(false);

        var end = UI("endGameDialog", null);
        scene.endGameDialog = (RectTransform)end.transform;
        var ui = scene.endGameDialogUI;
        // Reflection fills each public field of EndGameDialogUI with a label named after the
        // field, so a new Text field gets a label without a change here. A field of another type
        // would make SetValue throw.
        foreach (var field in typeof(EndGameDialogUI).GetFields())
        {
            field.SetValue(ui, Label(field.Name, end.transform, ""));
        }
        EventButton("Replay", end.transform, GameEvents.Replay);
        EventButton("NewGame", end.transform, GameEvents.NewGame);
        end.SetActive(false);
    }
    #endregion

    #region Objects
    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // With worldPositionStays false the local values are kept, and a null parent leaves the
        // object at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = UI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, Transform parent)
    {
        var go = UI(name, parent);
        // The Image gives the button a graphic before the Button component is added.
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Button EventButton(string name, Transform parent, GameEvents gameEvent)
    {
        var button = Button(name, parent);
        // UIEventButton's Awake sets IsActive and adds its click listener.
        button.gameObject.AddComponent<UIEventButton>().gameEvent = gameEvent;
        return button;
    }

    static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }

    /// <summary>
    /// A lane's button, with its rating image and its hit effect.
    /// </summary>
    static TapButton Lane(string name, FreqBand band)
    {
        // A root UI object with an Image, which TapButton's Awake reads to remember the lane's
        // unpressed colour.
        var lane = UI(name, null);
        lane.AddComponent<Image>();
        var tap = lane.AddComponent<TapButton>();
        tap.band = band;
        // A child named e.g. "LowerText", which TapButton's Awake disables until ShowText is
        // called.
        tap.textImage = UI(name + "Text", lane.transform).AddComponent<Image>();
        var effect = new GameObject(name + "Effect");
        effect.transform.SetParent(lane.transform, false);
        tap.effect = effect.AddComponent<ParticleSystem>();
        effect.AddComponent<ParticleSystemRenderer>();
        // Puts the hit effect on the "Effects" sorting layer at order 5.
        var sorting = effect.AddComponent<ParticleSortingLayer>();
        sorting.sortingLayer = "Effects";
        sorting.sortingOrder = 5;
        return tap;
    }

    /// <summary>
    /// A song list: its item is a button holding the song's title.
    /// </summary>
    static SongGridview Grid()
    {
        var grid = UI("songGridView", null).AddComponent<SongGridview>();
        // The item is built as a button with a child title label and then handed to Host.Prefab.
        // SongGridview copies it per song and looks up exactly these Button and Text components in
        // it.
        var item = Button("SongItem", null).gameObject;
        Label("title", item.transform, "");
        grid.itemPrefab = Host.Prefab(item);
        return grid;
    }

    static FrameNode Note(string name, FreqBand band)
    {
        var go = new GameObject(name);
        go.AddComponent<FrameNode>().Freqency = band;
        // The return value is ignored; the FrameNode is read back from go itself.
        Host.Prefab(go);
        return go.GetComponent<FrameNode>();
    }

    static Transform Point(string name, GameObject parent, float x, float y)
    {
        var point = new GameObject(name).transform;
        point.SetParent(parent.transform, false);
        // The position is local to the RhythmController object.
        point.localPosition = new Vector3(x, y, 0);
        return point;
    }
    #endregion
}
