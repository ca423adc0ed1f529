/*
 * Builds the one scene in code, as Unity's scene file would hold it: a GameObject for each object
 * the scripts name, the objects that several scripts share wired as one, the level data and the
 * prefabs. Sprites and clips are blank placeholders that carry only a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// These are kept for Program.PrintScreen. Each Build replaces them, so after a reload they
    /// name the new objects.
    /// </summary>
    public static Transform canvas;
    public static List<GameObject> panels;

    /// <summary>
    /// Load wakes the roots and calls Start only after this builder returns, and Wake does nothing
    /// while loading is set. So the wiring below is in place before Awake or Start.
    /// </summary>
    public static void Build()
    {
        Make("Sdks", null).AddComponent<InitializeSdks>();

        // Camera
        GameObject cam = Make("Main Camera", null);
        cam.transform.position = new Vector3(0f, 3f, -6f);
        Camera camera = cam.AddComponent<Camera>();
        CameraController follow = cam.AddComponent<CameraController>();
        follow.followOffset = new Vector3(0f, 3f, -4.5f);
        // One Animator is shared: LevelManager and PlayerController both get it as camAnim.
        Animator camAnim = cam.AddComponent<Animator>();

        // Prefabs
        Sprite[] positive = new Sprite[9], negative = new Sprite[9];
        // These are placeholder score sprites named +1 to +9 and -1 to -9. Index i carries the
        // name for i + 1, and every stair prefab gets the same two arrays.
        for (int i = 0; i < 9; i++)
        {
            positive[i] = new Sprite { name = "+" + (i + 1) };
            negative[i] = new Sprite { name = "-" + (i + 1) };
        }
        LevelManager lm = Make("LevelManager", null).AddComponent<LevelManager>();
        // The six stair prefabs differ only in stairType and in the PerfectPoint child that Stair
        // adds to Normal ones.
        lm.positiveStair = Stair(StairType.Incremental, positive, negative);
        lm.neutralStair = Stair(StairType.Normal, positive, negative);
        lm.negativeStair = Stair(StairType.Decremental, positive, negative);
        lm.emptyStair = Stair(StairType.Empty, positive, negative);
        lm.spikeStair = Stair(StairType.Spike, positive, negative);
        lm.crackStair = Stair(StairType.Cracked, positive, negative);
        lm.perfPart = Prefab("PerfectParticles");

        // Level data
        lm.xPoints = new List<float> { -2.4f, -0.8f, 0.8f, 2.4f };
        lm.segments = new List<SegmentInfo>
        {
            new SegmentInfo { minNegative = 0, maxNegative = 1, minPositive = 1, maxPositive = 2, levelRatio = 0.4f },
            new SegmentInfo { minNegative = 1, maxNegative = 2, minPositive = 1, maxPositive = 1, levelRatio = 0.7f }
        };
        lm.colorThemesList = new List<ColorTheme>
        {
            new ColorTheme { incrementalColor = new Color(0.2f, 0.8f, 0.4f), decrementalColor = new Color(0.9f, 0.3f, 0.3f), normalColor = new Color(0.8f, 0.8f, 0.8f) },
            new ColorTheme { incrementalColor = new Color(0.3f, 0.6f, 1f), decrementalColor = new Color(1f, 0.5f, 0.2f), normalColor = new Color(0.9f, 0.9f, 0.8f) }
        };
        lm.redCol = new Color(0.9f, 0.2f, 0.2f);
        lm.greenCol = new Color(0.2f, 0.8f, 0.3f);
        // Program.PrintScreen reads the children of this object as the level's stairs.
        lm.levelParent = Make("Level", null).transform;
        lm.basePlatform = Make("Base", null).AddComponent<MeshRenderer>();
        GameObject finish = Make("FinishLine", null);
        // This object has no Rigidbody, so the stub Engine reaches this collider only from the
        // player's side. At 12 wide it spans every lane from -2.4 to 2.4.
        finish.tag = "Respawn";
        finish.AddComponent<Collider>().size = new Vector3(12f, 2f, 0.4f);
        lm.finishLine = finish.transform;
        lm.confettiPart = Make("Confetti", null, false);
        // LevelManager and CameraController hold each other.
        lm.cameraController = follow;
        lm.camAnim = camAnim;
        follow.levelManager = lm;

        // Sounds
        lm.perfSource = lm.gameObject.AddComponent<AudioSource>();
        lm.p5Source = lm.gameObject.AddComponent<AudioSource>();
        lm.confettiSource = lm.gameObject.AddComponent<AudioSource>();
        lm.confetti = Clip("confetti");
        lm.perf5 = Clip("perfect5");
        lm.gOver = Clip("gameOver");

        // Player
        PlayerController pc = Make("Player", null).AddComponent<PlayerController>();
        pc.transform.position = new Vector3(0.8f, 0.52f, -1.5f);
        // This is the only Rigidbody in the scene, so the stub's trigger check tests the player's
        // collider against every other one.
        pc.rbody = pc.gameObject.AddComponent<Rigidbody>();
        // The player is a thin box. Against a 1.5 by 1 by 0.3 stair it overlaps when the centres
        // are under 0.76 apart in x, 1 in y and 0.19 in z.
        pc.gameObject.AddComponent<Collider>().size = new Vector3(0.02f, 1f, 0.08f);
        pc.animator = pc.gameObject.AddComponent<Animator>();
        // This is a hop over normalised time: 0 at both ends and 1 at the midpoint. The stub
        // evaluates it in straight lines, so 0.25 gives 0.5.
        pc.jumpCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
        pc.pMesh = Make("PlayerMesh", pc.transform);
        pc.splashPoint = Make("SplashPoint", pc.transform).transform;
        // This hidden child holds FracturedStair and three piece renderers.
        pc.crackPart = Make("CrackPart", pc.transform, false);
        pc.crackPart.AddComponent<FracturedStair>();
        for (int i = 0; i < 3; i++)
            Make("Piece" + i, pc.crackPart.transform).AddComponent<MeshRenderer>();
        pc.splash = new GameObject[] { Prefab("SplashA"), Prefab("SplashB") };
        pc.deathPart = Prefab("DeathParticles");
        pc.splashSource = pc.gameObject.AddComponent<AudioSource>();
        pc.perfSource = lm.perfSource;
        pc.splashClip = Clip("splash");
        pc.dotClip = Clip("dot");
        pc.decClip = Clip("dec");
        pc.camAnim = camAnim;
        lm.player = pc;
        lm.playerTrans = pc.transform;
        // PlayerController keeps the mesh object, while LevelManager gets its MeshRenderer.
        lm.pMesh = pc.pMesh.AddComponent<MeshRenderer>();
        follow.target = pc.transform;

        // Canvas and panels
        canvas = Make("Canvas", null).transform;
        // Only StartPanel and InputPanel start active. DayButton and NightButton sit under
        // StartPanel, so they show only while it does; they are listed in panels so PrintScreen
        // reports them.
        GameObject start = Make("StartPanel", canvas);
        GameObject game = Make("InGamePanel", canvas, false);
        GameObject input = Make("InputPanel", canvas);
        GameObject over = Make("GameOverPanel", canvas, false);
        GameObject wrong = Make("WrongStepPanel", canvas, false);
        GameObject settings = Make("SettingsPanel", canvas, false);
        GameObject feed = Make("FeedbackPanel", canvas, false);
        GameObject day = Make("DayButton", start.transform);
        GameObject night = Make("NightButton", start.transform);
        panels = new List<GameObject> { start, game, input, over, wrong, settings, feed, day, night };

        // Labels reuse names across panels (TargetScore, Score, Target), and only their parents
        // tell them apart.
        lm.levelDisplay = Label("Level", start);
        lm.targetScoreText = Label("TargetScore", start);
        lm.instAnim = Make("Instructions", start.transform).AddComponent<Animator>();
        lm.scoreDisplay = Label("Score", game);
        lm.currLevel = Label("CurrentLevel", game);
        lm.nxtLevel = Label("NextLevel", game);
        lm.tssText = Label("TargetScore", game);
        lm.levelSlider = Make("LevelSlider", game.transform).AddComponent<Slider>();
        lm.fillImg = Picture("SliderFill", game);
        lm.sliderBg = Picture("SliderBackground", game);
        lm.levelImg = Picture("CurrentLevelImage", game);
        lm.nlImg = Picture("NextLevelImage", game);
        // ScoreStatus, PerfectPopup and FeverLines start hidden, and their labels are hidden with
        // them.
        lm.sStatus = Make("ScoreStatus", game.transform, false);
        lm.scoreStatus = Label("ScorePopup", lm.sStatus);
        lm.perfPop = Make("PerfectPopup", game.transform, false);
        lm.perfText = Label("Perfect", lm.perfPop);
        lm.lines = Make("FeverLines", game.transform, false);
        lm.goPanel = over;
        lm.goLf = Label("LevelFailed", over);
        lm.num = Label("Score", over);
        lm.goTs = Label("Target", over);
        lm.retryButton = Press("RetryButton", over);
        lm.wsPanel = wrong;
        lm.wsNum = Label("Score", wrong);
        lm.wsTs = Label("Target", wrong);
        lm.sndSet = Picture("SoundImage", settings);
        lm.vibSet = Picture("VibrationImage", settings);
        lm.rateBImg = Picture("RateImage", settings);
        lm.spDoneButton = Press("DoneButton", settings);
        lm.feedPanel = feed;
        lm.dontShow = Make("DontShowAgain", feed.transform).AddComponent<Toggle>();

        // Settings, day and night, and the rest
        GameSettigns gs = Make("GameSettings", null).AddComponent<GameSettigns>();
        gs.lm = lm;
        gs.pc = pc;
        gs.sndAnim = Make("SoundToggle", settings.transform).AddComponent<Animator>();
        gs.vibAnim = Make("VibrationToggle", settings.transform).AddComponent<Animator>();
        // This is the settings panel's Animator, which DayNight also gets as spAnim.
        gs.spAnim = settings.AddComponent<Animator>();
        // The same GameSettigns is reached from LevelManager, PlayerController and DayNight.
        lm.gs = gs;
        pc.gs = gs;

        DayNight dn = Make("DayNight", null).AddComponent<DayNight>();
        dn.lm = lm;
        dn.pc = pc;
        dn.gs = gs;
        dn.mainCam = camera;
        dn.camDay = new Color(0.6f, 0.85f, 1f);
        dn.camNig = new Color(0.1f, 0.1f, 0.2f);
        dn.imgDay = day;
        dn.imgNig = night;
        // DayNight gets the same Text objects that LevelManager writes to, so its colours land on
        // those labels.
        dn.Level = lm.levelDisplay;
        dn.Score = lm.scoreDisplay;
        dn.combo = lm.perfText;
        dn.tScoreStart = lm.targetScoreText;
        // These are chained assignments: all four day colours are one dark grey, and all four
        // night colours are white.
        dn.levelDay = dn.scoreDay = dn.comboDay = dn.tsDay = new Color(0.2f, 0.2f, 0.2f);
        dn.levelNight = dn.scoreNight = dn.comboNight = dn.tsNight = Color.white;
        dn.LFailed = lm.goLf;
        dn.lfScore = lm.num;
        dn.targ = lm.goTs;
        // Both settings-panel fields point at the same object.
        dn.setPannel = dn.spPanel = settings;
        dn.spAnim = gs.spAnim;
        dn.feedPanel = feed;
        dn.feedAnim = feed.AddComponent<Animator>();
        // This is the same Toggle as lm.dontShow, which Program's dontshow command flips.
        dn.dontShow = lm.dontShow;

        UIManager ui = Make("UIManager", null).AddComponent<UIManager>();
        ui.levelManager = lm;
        ui.startPanel = start;
        ui.igPanel = game;
        ui.inputPanel = input;
        // PlayerInput lives on InputPanel, which is where Program.Drag finds it.
        input.AddComponent<PlayerInput>().levelManager = lm;

        Quote quote = Make("Quote", null).AddComponent<Quote>();
        quote.looseText = Label("LoseQuote", over);
        quote.looseLines = new string[] { "So close. Try again!", "Every stair counts.", "Mind the minus signs." };
        Make("ExtLinks", null).AddComponent<ExtLinks>();
    }

    /// <summary>
    /// worldPositionStays false keeps the new object's local position as made, instead of shifting
    /// it to hold its world position. SetActive comes last, so hidden objects are hidden before
    /// Load wakes anything.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Engine.Prefab takes the object, children included, out of the scene's roots. Load's wake
    /// loop, Live queries, updates and triggers then skip it.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject go = new GameObject(name);
        Engine.Prefab(go);
        return go;
    }

    /// <summary>
    /// Each stair is named after its type, such as NormalStair, tagged Stair, and given a 1.5 by 1
    /// by 0.3 box. Only Normal gets a PerfectPoint; the others leave perfectPoint null, which
    /// Program.Cell checks.
    /// </summary>
    static GameObject Stair(StairType type, Sprite[] positive, Sprite[] negative)
    {
        GameObject go = Prefab(type + "Stair");
        go.tag = "Stair";
        go.AddComponent<Collider>().size = new Vector3(1.5f, 1f, 0.3f);
        StairObject stair = go.AddComponent<StairObject>();
        stair.stairType = type;
        stair.meshRenderer = go.AddComponent<MeshRenderer>();
        stair.dispScoreImage = Make("ScoreImage", go.transform).AddComponent<SpriteRenderer>();
        stair.positiveScoreImages = positive;
        stair.negativeScoreImages = negative;
        if (type == StairType.Normal)
            stair.perfectPoint = Make("PerfectPoint", go.transform);
        return go;
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent.transform).AddComponent<Text>();
    }

    static Image Picture(string name, GameObject parent)
    {
        return Make(name, parent.transform).AddComponent<Image>();
    }

    // A button with its image on the same object, as Unity's UI makes one.
    static Button Press(string name, GameObject parent)
    {
        Image image = Picture(name, parent);
        Button button = image.gameObject.AddComponent<Button>();
        button.image = image;
        return button;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
