/*
 * Assembles a complete run scene in code instead of scene and asset files: tuning and A/B data,
 * services, playable segments, level lists, screen prefabs, input, the coin, Cinemachine cameras
 * and the RunManager object with its level managers. ExampleScene.Build first creates an inactive
 * Prefabs shelf. It then calls the Build steps in a fixed order, because later steps read what
 * earlier ones stored on the Scene object, such as segments, level lists, the coin's follow
 * target, cameras and screen prefabs. The returned Scene is the shared state: every step writes
 * its handles into it, and Roots lists the objects to search afterwards. Build also sets two
 * globals, Physics.gravity and DataHolder.Data.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CoinRush.Components;
using CoinRush.Components.ABTest;
using CoinRush.Data;
using CoinRush.Enums;
using HyperCasual;
using HyperCasual.Core.Data;
using HyperCasual.Data;
using HyperCasual.PsdkSupport;
using HyperCasual.RateUs;
using TabTale.Plugins.PSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The handles of a built scene that the runner and the tests use.
/// </summary>
public class Scene
{
    /// <summary>
    /// Inactive holder for segment and screen templates. Children built under it stay inactive in
    /// the hierarchy, so their components do not wake while they sit there.
    /// </summary>
    public GameObject Prefabs;
    /// <summary>
    /// The RunManager GameObject that carries all the level managers below; it is also added to
    /// SceneObjects.
    /// </summary>
    public GameObject Root;
    public RunManager RunManager;
    public LevelInterfaceManager Interface;
    public LevelFunnelManager Funnel;
    public LevelLayoutManager Layout;
    public LevelCamaraManager CameraManager;
    public LevelFinishManager Finish;
    public LevelDebugManager DebugManager;
    public SegmentHolder SegmentHolder;

    public Coin Coin;
    public InputListener InputListener;
    public Joystick Joystick;

    public GameObject MainCamera;
    /// <summary>
    /// Holds only the two cameras built with a CameraController, FollowCamera then CloseCamera.
    /// BuildRunManager hands a copy of this list to LevelCamaraManager.Targets.
    /// </summary>
    public List<GameObject> VirtualCameras = new List<GameObject>();
    /// <summary>
    /// The enter and tunnel cameras have no CameraController and go to LevelFinishManager instead
    /// of the camera list.
    /// </summary>
    public GameObject EnterCamera;
    public GameObject TunnelCamera;

    public LevelOptimizationConfig LevelConfig;
    public LevelListData DefaultLevels;
    public LevelListData OptimizedLevels;
    public ABTestController ABTestController;
    public ABTestData ABTestData;
    public RateUsService RateUsService;
    public NoInternetHUD NoInternetHUD;
    public GM GM;
    public GameStateManager GameStateManager;
    /// <summary>
    /// Build also stores this in the static DataHolder.Data, so other code can reach the same
    /// instance without this Scene.
    /// </summary>
    public TuningData Tuning;

    public CommonSegmentData CommonSegments;
    public ColorSchemeMap SchemeMap;
    /// <summary>
    /// Exactly five playable segments in the order Straight, Obstacles, SpeedPad, Zigzag, Gates;
    /// BuildLevelData picks them by index.
    /// </summary>
    public List<GameObject> LevelSegments = new List<GameObject>();
    /// <summary>
    /// Template on the inactive shelf that CoinParticles receives; it is not in SceneObjects.
    /// </summary>
    public GameObject HitParticles;

    /// <summary>
    /// Every root object the scene holds except the prefab shelf and the spawned screens.
    /// </summary>
    public List<GameObject> SceneObjects = new List<GameObject>();

    /// <summary>
    /// The screen objects: what LevelInterfaceManager and LevelDebugManager hold (their copies once
    /// the game has made them) and the no-internet popup.
    /// </summary>
    public List<GameObject> Screens()
    {
        // Reads fields of Interface, DebugManager and NoInternetHUD directly, so calling this
        // before Build has assigned all three throws a NullReferenceException.
        var screens = new List<GameObject>
        {
            Interface.StartRunMenu,
            Interface.LevelHud,
            Interface.TutorialHud,
            Interface.LevelReviveHud,
            Interface.LevelFailedMenu,
            Interface.LevelCompletedMenu,
            Interface.RateUsHud,
            Interface.PauseHud,
            Interface.SettingsMenu,
            Interface.QuitHud,
            DebugManager.DebugView,
            DebugManager.DebugMenu,
            NoInternetHUD.Popup
        };
        // Unset entries are dropped; because GameObject overloads equality, the != null test also
        // drops destroyed objects.
        return screens.Where(screen => screen != null).ToList();
    }

    /// <summary>
    /// The roots to search for live objects: the scene objects and the screens.
    /// </summary>
    public List<GameObject> Roots()
    {
        // SceneObjects is not filtered elsewhere, so nulls are removed here. Distinct keeps one
        // entry per object when a GameObject appears in both lists, keeping first-occurrence order
        // with scene objects before screens.
        return SceneObjects.Concat(Screens()).Where(root => root != null).Distinct().ToList();
    }
}

/// <summary>
/// Builds in code what the game's scene and assets hold: the managers, the coin, input, cameras,
/// services, data assets, and the prefabs (screens and segments) on an inactive shelf.
/// </summary>
public static class ExampleScene
{
    /// <summary>
    /// Length along z of every playable segment; the start, continue and revive segments are 10
    /// long instead.
    /// </summary>
    public const float SegmentLength = 20f;
    /// <summary>
    /// Width in x of every floor, trigger and wall, so the track spans x from -3 to 3.
    /// </summary>
    public const float FloorWidth = 6f;
    /// <summary>
    /// Obstacle centres sit at plus or minus this x. Each unit-wide obstacle blocks x 1.5 to 2.5 on
    /// its side, leaving the middle from -1.5 to 1.5 free.
    /// </summary>
    public const float ObstacleX = 2f;
    /// <summary>
    /// Total z length of the finish segment: its End point lies here and the landing floor stops
    /// here.
    /// </summary>
    public const float EndLength = 38f;

    /// <summary>
    /// Created once per Build and passed to every builder, so all templates of a kind share the
    /// same material instances.
    /// </summary>
    private class Palette
    {
        public Material Coin;
        public Material CoinHappy;
        public Material CoinStressed;
        public Material Floor;
        public Material Obstacle;
        public Material SpeedPad;
        public Material Wall;
        public Material Marker;
        public Material Confetti;
        public Material Particles;
        public Material Background;
    }

    /// <summary>
    /// Each call creates a fresh Scene and new objects, and sets global gravity and DataHolder.Data
    /// again.
    /// </summary>
    public static Scene Build()
    {
        var scene = new Scene();
        var palette = MakePalette();

        // Global setting with standard downward gravity; it affects every Rigidbody in the
        // process, the coin included.
        Physics.gravity = new Vector3(0f, -9.81f, 0f);

        scene.Tuning = ScriptableObject.CreateInstance<TuningData>();
        scene.Tuning.name = "TuningData";
        scene.Tuning.CameraFOV = 60f;
        scene.Tuning.CameraXpos = 0f;
        scene.Tuning.CameraYpos = 4f;
        scene.Tuning.CameraZpos = -7f;
        scene.Tuning.playerX = 0.5f;
        scene.Tuning.playerY = 0.6f;
        // Published before any other step runs, so anything built afterwards that reads
        // DataHolder.Data sees this instance.
        DataHolder.Data = scene.Tuning;

        // Registers the A/B decision point with two parameter sets that differ only in gldVersion.
        // They use the inactive and active strings that BuildGame also puts into
        // ABTestData.validResponses.
        AnalyticsService.SetCampaign(AbTestService.decisionPoint,
            new Dictionary<string, object> { { "gldVersion", LevelOptimizationConfig.AbTest.inactive } },
            new Dictionary<string, object> { { "gldVersion", LevelOptimizationConfig.AbTest.active } });

        // Created and deactivated before any step runs. BuildSegments and BuildScreens parent
        // their templates under it, and BuildRunManager later finds screens by name beneath it.
        scene.Prefabs = new GameObject("Prefabs");
        scene.Prefabs.SetActive(false);

        // Order matters: services before screens, since they bind RateUsService, and segments
        // before level data and coin. Level data and coin come before BuildGame, and screens and
        // cameras before BuildRunManager. Moving a step earlier leaves it reading null or an empty
        // list.
        BuildServices(scene);
        BuildSegments(scene, palette);
        BuildLevelData(scene);
        BuildScreens(scene);
        BuildInput(scene);
        BuildCoin(scene, palette);
        BuildCameras(scene);
        BuildGame(scene);
        BuildRunManager(scene, palette);

        return scene;
    }

    private static Palette MakePalette()
    {
        return new Palette
        {
            Coin = MakeMaterial("CoinGold", new Color(1f, 0.8f, 0.2f)),
            CoinHappy = MakeMaterial("CoinFaceHappy", Color.white),
            CoinStressed = MakeMaterial("CoinFaceStressed", Color.red),
            Floor = MakeMaterial("FloorDefault", Color.gray),
            Obstacle = MakeMaterial("ObstacleDefault", Color.red),
            SpeedPad = MakeMaterial("SpeedPad", Color.green),
            Wall = MakeMaterial("Wall", Color.white),
            Marker = MakeMaterial("LandingMarker", Color.yellow),
            Confetti = MakeMaterial("Confetti", Color.blue),
            Particles = MakeMaterial("HitParticles", Color.white),
            Background = MakeMaterial("Background", new Color(0.3f, 0.6f, 0.3f))
        };
    }

    #region Services

    private static void BuildServices(Scene scene)
    {
        var rateUsData = ScriptableObject.CreateInstance<RateUsData>();
        rateUsData.name = "RateUsData";
        var rateUs = new GameObject("RateUsService");
        // Deactivating before AddComponent delays the component's Awake and OnEnable until
        // SetActive(true), so they run after rateUsData is assigned. The same pattern recurs
        // throughout this class.
        rateUs.SetActive(false);
        scene.RateUsService = rateUs.AddComponent<RateUsService>();
        scene.RateUsService.rateUsData = rateUsData;
        rateUs.SetActive(true);
        scene.SceneObjects.Add(rateUs);

        var noInternet = new GameObject("NoInternetHUD");
        noInternet.SetActive(false);
        var popup = Node("Popup", noInternet.transform);
        MakeTmp("Message", popup.transform, "NO INTERNET CONNECTION");
        // The popup starts hidden inside an active HUD root, and NoInternetHUD keeps a reference
        // to it; Scene.Screens lists this popup.
        popup.SetActive(false);
        scene.NoInternetHUD = noInternet.AddComponent<NoInternetHUD>();
        scene.NoInternetHUD.Popup = popup;
        noInternet.SetActive(true);
        scene.SceneObjects.Add(noInternet);

        // Added to an active object, so GameStateManager wakes as soon as it is added, with no
        // fields set.
        var states = new GameObject("GameStateManager");
        scene.GameStateManager = states.AddComponent<GameStateManager>();
        scene.SceneObjects.Add(states);
    }

    /// <summary>
    /// Must run after BuildLevelData and BuildCoin: it copies both level lists and the coin's
    /// FollowTarget, which would otherwise still be null.
    /// </summary>
    private static void BuildGame(Scene scene)
    {
        var config = new GameObject("LevelOptimizationConfig");
        config.SetActive(false);
        scene.LevelConfig = config.AddComponent<LevelOptimizationConfig>();
        scene.LevelConfig.LevelsListDefault = scene.DefaultLevels;
        scene.LevelConfig.LevelsListOptimized = scene.OptimizedLevels;
        config.SetActive(true);
        scene.SceneObjects.Add(config);

        scene.ABTestData = ScriptableObject.CreateInstance<ABTestData>();
        scene.ABTestData.name = "LevelFunnelOptimization";
        // test_key and both valid responses come from LevelOptimizationConfig.AbTest, the same
        // constants Build passed to SetCampaign.
        scene.ABTestData.test_key = LevelOptimizationConfig.AbTest.testKey;
        scene.ABTestData.validResponses = new List<string>
        {
            LevelOptimizationConfig.AbTest.inactive,
            LevelOptimizationConfig.AbTest.active
        };
        var abTest = new GameObject("ABTestController");
        abTest.SetActive(false);
        scene.ABTestController = abTest.AddComponent<ABTestController>();
        scene.ABTestController.abTestData = scene.ABTestData;
        abTest.SetActive(true);
        scene.SceneObjects.Add(abTest);

        var gm = new GameObject("GM");
        gm.SetActive(false);
        scene.GM = gm.AddComponent<GM>();
        // GM follows the coin's FollowTarget child, placed 0.5 above the coin, rather than the
        // coin root.
        scene.GM.FollowTarget = scene.Coin.FollowTarget;
        gm.SetActive(true);
        scene.SceneObjects.Add(gm);
    }

    #endregion

    #region Input, coin and cameras

    private static void BuildInput(Scene scene)
    {
        // Both input components share one active object and wake as soon as they are added.
        var input = new GameObject("Input");
        scene.InputListener = input.AddComponent<InputListener>();
        scene.Joystick = input.AddComponent<Joystick>();
        scene.SceneObjects.Add(input);
    }

    private static void BuildCoin(Scene scene, Palette palette)
    {
        var coinObject = new GameObject("Coin");
        coinObject.SetActive(false);
        // The start position comes from CommonSegments, so BuildSegments must run first. At y 0.6
        // the 1-tall box's bottom is at 0.1, just above the floor top at 0, so the coin drops onto
        // it.
        coinObject.transform.position = scene.CommonSegments.CoinStartPosition;

        var body = coinObject.AddComponent<Rigidbody>();
        // Frozen rotation keeps collisions from spinning the rigidbody; Coin receives the Graphics
        // child as a separate transform.
        body.constraints = RigidbodyConstraints.FreezeRotation;
        var box = coinObject.AddComponent<BoxCollider>();
        // A thin upright box: 0.3 wide, 1 tall and 0.02 deep.
        box.size = new Vector3(0.3f, 1f, 0.02f);

        var graphics = Node("Graphics", coinObject.transform);
        AddRenderer(graphics, palette.Coin);
        var face = Node("Face", graphics.transform);
        var faceRenderer = AddRenderer(face, palette.CoinHappy);
        var follow = Node("FollowTarget", coinObject.transform, new Vector3(0f, 0.5f, 0f));

        var coin = coinObject.AddComponent<Coin>();
        coin.MaxAngle = 10f;
        coin.AngleLerp = 10f;
        coin.CoinForwardSpeed = 10f;
        coin.Body = body;
        // Body and body are different fields: the first gets the Rigidbody, the second the root
        // transform.
        coin.body = coinObject.transform;
        coin.graphics = graphics.transform;
        coin.FollowTarget = follow.transform;

        var coinFace = coinObject.AddComponent<CoinFace>();
        coinFace.HappyMaterial = palette.CoinHappy;
        coinFace.StressedMaterial = palette.CoinStressed;
        // CoinFace is given the Face renderer, which starts with the happy material, along with
        // both materials it can swap between.
        coinFace.ChangeTarget = faceRenderer;

        var fall = coinObject.AddComponent<FallDetector>();
        fall.TimeWithNoGroundMax = 0.3f;
        fall.FallTimeMax = 0.2f;

        var particles = coinObject.AddComponent<CoinParticles>();
        // Gets the inactive template from the shelf, so BuildSegments must already have created
        // it.
        particles.HitParticles = scene.HitParticles;

        // Activated only now, after every component's fields are set.
        coinObject.SetActive(true);
        scene.Coin = coin;
        scene.SceneObjects.Add(coinObject);
    }

    private static void BuildCameras(Scene scene)
    {
        var main = new GameObject("Main Camera");
        main.SetActive(false);
        // The MainCamera tag is what Camera.main looks up.
        main.tag = "MainCamera";
        main.transform.position = new Vector3(0f, 5f, -8f);
        main.transform.eulerAngles = new Vector3(20f, 0f, 0f);
        main.AddComponent<Camera>();
        main.AddComponent<TransformReset>();
        main.SetActive(true);
        scene.MainCamera = main;
        scene.SceneObjects.Add(main);

        // FollowCamera starts at the main camera's pose. Only these two controlled cameras go into
        // VirtualCameras.
        scene.VirtualCameras.Add(MakeVirtualCamera(scene, "FollowCamera", new Vector3(0f, 5f, -8f), new Vector3(20f, 0f, 0f), true));
        scene.VirtualCameras.Add(MakeVirtualCamera(scene, "CloseCamera", new Vector3(0f, 3f, -5f), new Vector3(15f, 0f, 0f), true));
        // The enter and tunnel cameras are kept in their own fields for LevelFinishManager and get
        // no CameraController.
        scene.EnterCamera = MakeVirtualCamera(scene, "EnterCamera", new Vector3(4f, 3f, -4f), new Vector3(20f, -30f, 0f), false);
        scene.TunnelCamera = MakeVirtualCamera(scene, "TunnelCamera", new Vector3(0f, 1.5f, -4f), new Vector3(5f, 0f, 0f), false);
    }

    /// <summary>
    /// Every camera made here is added to SceneObjects, the enter and tunnel cameras included.
    /// </summary>
    private static GameObject MakeVirtualCamera(Scene scene, string name, Vector3 position, Vector3 rotation, bool controlled)
    {
        var camera = new GameObject(name);
        camera.SetActive(false);
        camera.transform.position = position;
        camera.transform.eulerAngles = rotation;
        var virtualCamera = camera.AddComponent<CinemachineVirtualCamera>();
        virtualCamera.m_Lens.FieldOfView = 60f;
        camera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        // The follow offset reuses the spawn position, so FollowCamera keeps an offset of (0, 5,
        // -8) from its target.
        camera.AddComponent<CinemachineTransposer>().m_FollowOffset = position;
        var composer = camera.AddComponent<CinemachineComposer>();
        composer.m_ScreenX = 0.5f;
        // 0.5 and 0.5 keep the look-at target in the centre of the screen.
        composer.m_ScreenY = 0.5f;
        if (controlled)
        {
            // Only controlled cameras get a CameraController, pointing at this camera's own
            // CinemachineVirtualCamera.
            camera.AddComponent<CameraController>().cinemachineVirtualCamera = virtualCamera;
        }
        camera.AddComponent<TransformReset>();
        camera.SetActive(true);
        scene.SceneObjects.Add(camera);
        return camera;
    }

    #endregion

    #region Run manager

    /// <summary>
    /// Runs last: it finds screen prefabs on the shelf by name and copies cameras, segments and
    /// level data from the Scene, all of which earlier steps must have set.
    /// </summary>
    private static void BuildRunManager(Scene scene, Palette palette)
    {
        var root = new GameObject("RunManager");
        // The root stays inactive while the managers are added and wired, so none of them wakes
        // with empty references.
        root.SetActive(false);
        scene.Root = root;

        scene.RunManager = root.AddComponent<RunManager>();
        scene.RunManager.RunType = RunType.Levels;

        scene.Interface = root.AddComponent<LevelInterfaceManager>();
        var prefabs = scene.Prefabs.transform;
        // Transform.Find without a slash checks only direct children of the shelf by exact name. A
        // renamed screen makes Find return null, and .gameObject then throws.
        scene.Interface.StartRunMenu = prefabs.Find("StartMenu").gameObject;
        scene.Interface.LevelHud = prefabs.Find("LevelHud").gameObject;
        scene.Interface.TutorialHud = prefabs.Find("TutorialHud").gameObject;
        scene.Interface.LevelCompletedMenu = prefabs.Find("LevelCompleted").gameObject;
        scene.Interface.LevelFailedMenu = prefabs.Find("LevelFailed").gameObject;
        scene.Interface.LevelReviveHud = prefabs.Find("LevelRevive").gameObject;
        scene.Interface.RateUsHud = prefabs.Find("RateUsHud").gameObject;
        scene.Interface.PauseHud = prefabs.Find("PauseHud").gameObject;
        scene.Interface.SettingsMenu = prefabs.Find("SettingsMenu").gameObject;
        scene.Interface.QuitHud = prefabs.Find("QuitHud").gameObject;

        scene.Funnel = root.AddComponent<LevelFunnelManager>();

        scene.Layout = root.AddComponent<LevelLayoutManager>();
        scene.Layout.CommonSegments = scene.CommonSegments;
        scene.Layout.SchemeMap = scene.SchemeMap;
        // All five playable segments go into one test package with weight 100, separate from the
        // level lists.
        var testSegments = MakeSegmentList("TestSegments", scene.LevelSegments.ToArray());
        scene.Layout.TestPackage = new LevelSegmentListData { Weight = 100, Target = testSegments };

        scene.CameraManager = root.AddComponent<LevelCamaraManager>();
        scene.CameraManager.MainCamera = scene.MainCamera;
        // ToList gives the manager its own list, so later changes to Scene.VirtualCameras do not
        // reach it.
        scene.CameraManager.Targets = scene.VirtualCameras.ToList();

        scene.Finish = root.AddComponent<LevelFinishManager>();
        scene.Finish.EnterCamera = scene.EnterCamera;
        scene.Finish.TunnelCamera = scene.TunnelCamera;

        scene.DebugManager = root.AddComponent<LevelDebugManager>();
        scene.DebugManager.DebugView = prefabs.Find("DebugView").gameObject;
        scene.DebugManager.DebugMenu = prefabs.Find("DebugMenu").gameObject;

        scene.SegmentHolder = root.AddComponent<SegmentHolder>();

        // Three background pieces share one parent. Each is set at its position here, and its
        // position, rotation and scale ranges are handed to RandomizeTransformData.
        var background = Node("Background", root.transform);
        MakeBackground("Hills", background.transform, new Vector3(-20f, -4f, 60f), new Vector3(6f, 1f, 10f), new Vector3(0f, 45f, 0f), new Vector3(0.2f, 0.2f, 0.2f), palette);
        MakeBackground("Mountains", background.transform, new Vector3(25f, -6f, 120f), new Vector3(8f, 2f, 20f), new Vector3(0f, 30f, 0f), new Vector3(0.3f, 0.3f, 0.3f), palette);
        MakeBackground("Clouds", background.transform, new Vector3(0f, 25f, 90f), new Vector3(15f, 3f, 15f), Vector3.zero, new Vector3(0.5f, 0.1f, 0.5f), palette);

        // Activating the root wakes all managers together, with their references already assigned.
        root.SetActive(true);
        scene.SceneObjects.Add(root);
    }

    private static void MakeBackground(string name, Transform parent, Vector3 position, Vector3 positionRange, Vector3 rotationRange, Vector3 scaleRange, Palette palette)
    {
        // Places one background renderer at the given local position under the parent.
        var element = Node(name, parent, position);
        AddRenderer(element, palette.Background);
        var randomize = element.AddComponent<RandomizeTransformData>();
        randomize.PositionRange = positionRange;
        randomize.RotationRange = rotationRange;
        randomize.ScaleRange = scaleRange;
    }

    #endregion

    #region Level data

    private static void BuildLevelData(Scene scene)
    {
        // Needs the five segments BuildSegments adds: indexes 0 to 2 (Straight, Obstacles,
        // SpeedPad) form the easy list, and 3 to 4 (Zigzag, Gates) the hard list. Fewer than five
        // throws ArgumentOutOfRangeException.
        var segments = scene.LevelSegments;
        var easy = MakeSegmentList("EasySegments", segments[0], segments[1], segments[2]);
        var hard = MakeSegmentList("HardSegments", segments[3], segments[4]);

        scene.DefaultLevels = ScriptableObject.CreateInstance<LevelListData>();
        scene.DefaultLevels.name = "LevelsDefault";
        // Each generator pairs the easy and hard lists with weights that sum to 100. The first
        // default one, for example, has LevelEnd 0, a segment count of 3 to 3, easy weight 70 and
        // hard weight 30. LevelEnd rises within each list and ends at 999.
        scene.DefaultLevels.Levels.Add(MakeGenerator(0, 3, 3, easy, 70, hard, 30));
        scene.DefaultLevels.Levels.Add(MakeGenerator(4, 3, 4, easy, 50, hard, 50));
        scene.DefaultLevels.Levels.Add(MakeGenerator(999, 4, 5, easy, 30, hard, 70));

        // The optimized list has two generators and shares the same easy and hard SegmentListData
        // assets with the default list.
        scene.OptimizedLevels = ScriptableObject.CreateInstance<LevelListData>();
        scene.OptimizedLevels.name = "LevelsOptimized";
        scene.OptimizedLevels.Levels.Add(MakeGenerator(1, 2, 3, easy, 80, hard, 20));
        scene.OptimizedLevels.Levels.Add(MakeGenerator(999, 3, 5, easy, 40, hard, 60));

        scene.SchemeMap = ScriptableObject.CreateInstance<ColorSchemeMap>();
        scene.SchemeMap.name = "ColorSchemeMap";
        // Each scheme gets its own floor and obstacle materials, separate from the palette ones
        // the template segments use.
        var day = MakeScheme("Day", new Color(0.7f, 0.85f, 1f), new Color(0.6f, 0.8f, 1f));
        var dusk = MakeScheme("Dusk", new Color(1f, 0.6f, 0.4f), new Color(0.9f, 0.5f, 0.4f));
        var night = MakeScheme("Night", new Color(0.1f, 0.1f, 0.3f), new Color(0.05f, 0.05f, 0.2f));
        scene.SchemeMap.AvailableSchemes = new List<ColorSchemeData> { day, dusk, night };
        // All three schemes are available, but only Day is in the forced list.
        scene.SchemeMap.LevelForcedSchemes = new List<ColorSchemeData> { day };
    }

    private static LevelGeneratorData MakeGenerator(int levelEnd, int minCount, int maxCount, SegmentListData first, int firstWeight, SegmentListData second, int secondWeight)
    {
        // Always builds exactly two weighted packages, first then second.
        return new LevelGeneratorData
        {
            LevelEnd = levelEnd,
            SegmentCount = new RandomInt { Min = minCount, Max = maxCount },
            Packages = new List<LevelSegmentListData>
            {
                new LevelSegmentListData { Weight = firstWeight, Target = first },
                new LevelSegmentListData { Weight = secondWeight, Target = second }
            }
        };
    }

    private static SegmentListData MakeSegmentList(string name, params GameObject[] segments)
    {
        var list = ScriptableObject.CreateInstance<SegmentListData>();
        list.name = name;
        // params lets callers pass any number of segments; the array's contents go into a new
        // list.
        list.Segments = segments.ToList();
        return list;
    }

    private static ColorSchemeData MakeScheme(string name, Color fog, Color background)
    {
        var scheme = ScriptableObject.CreateInstance<ColorSchemeData>();
        scheme.name = name;
        scheme.FloorMaterial = MakeMaterial("Floor" + name, Color.gray);
        scheme.ObstacleMaterial = MakeMaterial("Obstacle" + name, Color.red);
        scheme.FogColor = fog;
        scheme.BackgroundColor = background;
        return scheme;
    }

    #endregion

    #region Segments

    private static void BuildSegments(Scene scene, Palette palette)
    {
        // Builds every segment template on the shelf, fills LevelSegments and CommonSegments, and
        // creates the hit particle template; later steps depend on all of these.
        var shelf = scene.Prefabs.transform;

        var newStart = MakeSegment(shelf, "NewStart", 10f, palette);
        // The handle sits at local z 1.5, the same z as CoinStartPosition.
        var handle = Node("StartHandle", newStart.transform, new Vector3(0f, 0f, 1.5f));
        var animator = handle.AddComponent<Animator>();
        // The animator is added disabled and handed to LevelNewStartSegment.
        animator.enabled = false;
        handle.AddComponent<LevelNewStartSegment>().HandleAnimator = animator;

        // The continue and revive segments are plain 10-long floors with no extra pieces.
        var continueStart = MakeSegment(shelf, "Segment", 10f, palette);
        var revive = MakeSegment(shelf, "Revive", 10f, palette);

        var straight = MakeSegment(shelf, "Straight", SegmentLength, palette);

        var obstacles = MakeSegment(shelf, "Obstacles", SegmentLength, palette);
        // Obstacles alternate sides at z 5, 10 and 15, five units apart.
        MakeObstacle(obstacles.transform, -ObstacleX, 5f, palette);
        MakeObstacle(obstacles.transform, ObstacleX, 10f, palette);
        MakeObstacle(obstacles.transform, -ObstacleX, 15f, palette);

        var speedPad = MakeSegment(shelf, "SpeedPad", SegmentLength, palette);
        // The pad's trigger box spans x -2 to 2, y 0.05 to 1.05 and z 7 to 13. Accelerator gets
        // 16, above the coin's own forward speed of 10.
        var pad = Node("Accelerator", speedPad.transform, new Vector3(0f, 0.55f, 10f));
        var padBox = pad.AddComponent<BoxCollider>();
        padBox.isTrigger = true;
        padBox.size = new Vector3(4f, 1f, 6f);
        AddRenderer(pad, palette.SpeedPad);
        pad.AddComponent<Accelerator>().ForwardSpeed = 16f;

        var zigzag = MakeSegment(shelf, "Zigzag", SegmentLength, palette);
        // Four obstacles alternate sides every 4 units, from z 4 to 16.
        MakeObstacle(zigzag.transform, ObstacleX, 4f, palette);
        MakeObstacle(zigzag.transform, -ObstacleX, 8f, palette);
        MakeObstacle(zigzag.transform, ObstacleX, 12f, palette);
        MakeObstacle(zigzag.transform, -ObstacleX, 16f, palette);

        var gates = MakeSegment(shelf, "Gates", SegmentLength, palette);
        // Pairs at z 7 and 14 block both sides at once, so the only way through is the middle, x
        // -1.5 to 1.5.
        MakeObstacle(gates.transform, -ObstacleX, 7f, palette);
        MakeObstacle(gates.transform, ObstacleX, 7f, palette);
        MakeObstacle(gates.transform, -ObstacleX, 14f, palette);
        MakeObstacle(gates.transform, ObstacleX, 14f, palette);

        // This order fixes the indexes BuildLevelData uses.
        scene.LevelSegments.AddRange(new[] { straight, obstacles, speedPad, zigzag, gates });

        var end = MakeEndSegment(shelf, palette);

        scene.CommonSegments = ScriptableObject.CreateInstance<CommonSegmentData>();
        scene.CommonSegments.name = "CommonSegments";
        // y 0.6 keeps the coin just above the floor top at 0, and z 1.5 matches the start handle.
        scene.CommonSegments.CoinStartPosition = new Vector3(0f, 0.6f, 1.5f);
        scene.CommonSegments.StartNewRun = newStart;
        scene.CommonSegments.StartContinueRun = continueStart;
        scene.CommonSegments.Revive = revive;
        scene.CommonSegments.End = end;

        // The particle template lives on the inactive shelf, like the segments.
        scene.HitParticles = Node("HitParticles", shelf);
        AddRenderer(scene.HitParticles, palette.Particles);
    }

    private static GameObject MakeSegment(Transform shelf, string name, float length, Palette palette)
    {
        // StartPos at local z 0 and EndPos at local z length mark the segment's ends, and the
        // floor covers exactly that span.
        var root = Node(name, shelf);
        var segment = root.AddComponent<Segment>();
        segment.StartPos = Node("StartPos", root.transform).transform;
        segment.EndPos = Node("EndPos", root.transform, new Vector3(0f, 0f, length)).transform;
        MakeFloor("Floor", root.transform, 0f, length, 0f, palette);
        return root;
    }

    private static GameObject MakeFloor(string name, Transform parent, float fromZ, float toZ, float top, Palette palette)
    {
        // The box is 1 tall and centred at top - 0.5, so its upper face lies at top; z is the
        // middle of fromZ and toZ. For Straight, 0 to 20 gives centre z 10 and depth 20.
        var floor = Node(name, parent, new Vector3(0f, top - 0.5f, (fromZ + toZ) * 0.5f));
        // Floors carry the Floor tag and a SegmentFloor component; the finish, ramp and landing
        // floors are made here too.
        floor.tag = "Floor";
        var box = floor.AddComponent<BoxCollider>();
        box.size = new Vector3(FloorWidth, 1f, toZ - fromZ);
        AddRenderer(floor, palette.Floor);
        floor.AddComponent<SegmentFloor>();
        return floor;
    }

    private static void MakeObstacle(Transform parent, float x, float z, Palette palette)
    {
        // At y 0.5 a unit cube rests on a floor whose top is 0.
        var obstacle = Node("Obstacle", parent, new Vector3(x, 0.5f, z));
        // Obstacles are marked with the Enemy tag.
        obstacle.tag = "Enemy";
        obstacle.AddComponent<BoxCollider>().size = Vector3.one;
        AddRenderer(obstacle, palette.Obstacle);
    }

    private static BoxCollider MakeTrigger(GameObject target, Vector3 size)
    {
        // Every box made here is a trigger, so it reports contact without blocking the coin.
        var box = target.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return box;
    }

    /// <summary>
    /// The finish, along +z: finish line, ramp ending in a gap, landing floor with the
    /// landing marker, the wall that stops the coin, the speed-restore trigger, and the end point.
    /// </summary>
    private static GameObject MakeEndSegment(Transform shelf, Palette palette)
    {
        var root = Node("TestEndWelmevia", shelf);
        var segment = root.AddComponent<Segment>();
        var endSegment = root.AddComponent<LevelEndSegment>();
        segment.StartPos = Node("StartPos", root.transform).transform;
        // End serves both as the segment's EndPos and as LevelEndSegment.End, at z EndLength.
        var end = Node("End", root.transform, new Vector3(0f, 0f, EndLength));
        segment.EndPos = end.transform;
        endSegment.End = end.transform;

        // Layout along z: floor 0 to 10 with the finish line at 5, ramp 10 to 16, a gap from 16 to
        // 22, and landing floor 22 to 38. On the landing floor are the marker at 26, the wall at
        // 32.5, the speed-restore trigger at 35 and the end at 38.
        MakeFloor("FinishFloor", root.transform, 0f, 10f, 0f, palette);

        var finishLine = Node("FinishLine", root.transform, new Vector3(0f, 1.5f, 5f));
        MakeTrigger(finishLine, new Vector3(FloorWidth, 3f, 0.5f));
        var confetti = Node("Confetti", finishLine.transform, new Vector3(0f, 2f, 0f));
        AddRenderer(confetti, palette.Confetti);
        // Confetti starts hidden, and FinishLine keeps it in its ActivateOnTouch list.
        confetti.SetActive(false);
        finishLine.AddComponent<FinishLine>().ActivateOnTouch = new List<GameObject> { confetti };

        var ramp = MakeFloor("Ramp", root.transform, 10f, 16f, 0f, palette);
        // The ramp is an ordinary floor from 10 to 16 whose FinalJump component LevelEndSegment
        // receives.
        endSegment.FinalJump = ramp.AddComponent<FinalJump>();

        // The enter trigger at z 13 lies over the ramp, before the gap.
        var enter = Node("CameraEnterTrigger", root.transform, new Vector3(0f, 2f, 13f));
        MakeTrigger(enter, new Vector3(FloorWidth, 4f, 1f));
        endSegment.CameraEnterTrigger = enter.AddComponent<PlayerTrigger>();

        // The tunnel trigger at z 20 sits over the gap between the ramp and the landing floor.
        var tunnel = Node("CameraTunnelTrigger", root.transform, new Vector3(0f, 2f, 20f));
        MakeTrigger(tunnel, new Vector3(FloorWidth, 4f, 1f));
        endSegment.CameraTunnelTrigger = tunnel.AddComponent<PlayerTrigger>();

        MakeFloor("LandingFloor", root.transform, 22f, EndLength, 0f, palette);
        // The marker is 4 units past the landing floor's start at 22.
        var landing = Node("LandingTarget", root.transform, new Vector3(0f, 0.5f, 26f));
        AddRenderer(landing, palette.Marker);
        endSegment.LandingTarget = landing.transform;

        var wall = Node("Wall", root.transform, new Vector3(0f, 2f, 32.5f));
        // The wall is solid, not a trigger. It spans z 32 to 33, y 0 to 4 and the full floor
        // width.
        wall.AddComponent<BoxCollider>().size = new Vector3(FloorWidth, 4f, 1f);
        AddRenderer(wall, palette.Wall);
        endSegment.Wall = wall;

        // The speed-restore trigger at 35 lies past the wall, between it and the end at 38.
        var restore = Node("SpeedRestoreTrigger", root.transform, new Vector3(0f, 2f, 35f));
        MakeTrigger(restore, new Vector3(FloorWidth, 4f, 1f));
        endSegment.SpeedRestoreTrigger = restore.AddComponent<PlayerTrigger>();

        return root;
    }

    #endregion

    #region Screens

    private static void BuildScreens(Scene scene)
    {
        // All screens are built on the inactive shelf, and their root node names are the ones
        // BuildRunManager finds.
        var shelf = scene.Prefabs.transform;
        BuildStartMenu(shelf);
        BuildHud(shelf);
        BuildTutorial(shelf);
        BuildCompleted(shelf, scene.RateUsService);
        BuildFailed(shelf);
        BuildRevive(shelf);
        BuildRateUs(shelf);
        // Settings is built before Pause because PauseHud holds a reference to the settings
        // object.
        var settings = BuildSettings(shelf, scene.RateUsService);
        BuildPause(shelf, settings);
        BuildQuit(shelf);
        BuildDebugView(shelf);
        BuildDebugMenu(shelf);
    }

    private static void BuildStartMenu(Transform shelf)
    {
        var menu = Node("StartMenu", shelf);
        MakeTmp("Title", menu.transform, "READY");
        MakeTmp("Hint", menu.transform, "TOUCH TO START");
        var touch = Node("TouchArea", menu.transform).AddComponent<OnTouchDown>();
        // Touching the area deactivates the menu itself by passing false to SetActive. The method
        // is named by string, so the compiler does not check it against the target.
        touch.TouchDown.AddPersistentListener(menu, "SetActive", false);
        var settings = MakeButton("Settings", menu.transform, "SETTINGS");
        // The SettingsButton component is added on the button's own object and used as the
        // listener target.
        settings.onClick.AddPersistentListener(settings.gameObject.AddComponent<SettingsButton>(), "SettingsButtonClicked");
    }

    private static void BuildHud(Transform shelf)
    {
        var hud = Node("LevelHud", shelf);
        var progress = hud.AddComponent<LevelProgressDisplay>();
        progress.Slider = Node("Progress", hud.transform).AddComponent<Slider>();
        progress.CurrentDisplay = MakeTmp("Current", hud.transform, "1").gameObject;
        progress.NextDisplay = MakeTmp("Next", hud.transform, "2").gameObject;
        var levelName = hud.AddComponent<LevelNameDisplay>();
        levelName.Display = MakeTmp("LevelName", hud.transform, "LEVEL 1").gameObject;
        // The pause button's click goes to LevelProgressDisplay, not to a separate component.
        MakeButton("Pause", hud.transform, "II").onClick.AddPersistentListener(progress, "PauseBtnClicked");
    }

    private static void BuildTutorial(Transform shelf)
    {
        var tutorial = Node("TutorialHud", shelf);
        var finger = Node("Finger", tutorial.transform).AddComponent<Image>();
        MakeTmp("Hint", tutorial.transform, "HOLD AND DRAG TO STEER");
        var fade = tutorial.AddComponent<FingerTutorial>();
        fade.FadeTarget = finger;
        fade.TimeUntilFade = 2f;
        fade.FadeTime = 0.5f;
    }

    private static void BuildCompleted(Transform shelf, RateUsService rateUs)
    {
        var completed = Node("LevelCompleted", shelf);
        MakeTmp("Title", completed.transform, "LEVEL COMPLETED");
        // Next gets no listener here; LoadNextLevelOnClick is added to the button object instead.
        MakeButton("Next", completed.transform, "NEXT").gameObject.AddComponent<LoadNextLevelOnClick>();
        // The completed and settings screens both call the same RateUsService instance built in
        // BuildServices.
        MakeButton("Rate", completed.transform, "RATE US").onClick.AddPersistentListener(rateUs, "RateUsClicked");
    }

    private static void BuildFailed(Transform shelf)
    {
        var failed = Node("LevelFailed", shelf);
        MakeTmp("Title", failed.transform, "LEVEL FAILED");
        var percentage = failed.AddComponent<PercentageCompletedDisplay>();
        percentage.Display = MakeTmp("Percentage", failed.transform, "0%").gameObject;
        MakeButton("Retry", failed.transform, "RETRY").gameObject.AddComponent<RetryCurrentLevelOnClick>();
    }

    private static void BuildRevive(Transform shelf)
    {
        var revive = Node("LevelRevive", shelf);
        MakeTmp("Title", revive.transform, "CONTINUE?");
        var screen = revive.AddComponent<ReviveScreen>();
        screen.counter = MakeTmp("Counter", revive.transform, "6");
        screen.fill = Node("Fill", revive.transform).AddComponent<Image>();
        var reviveButton = MakeButton("Revive", revive.transform, "REVIVE");
        reviveButton.onClick.AddPersistentListener(screen, "ClickedRevive");
        var retryButton = MakeButton("Retry", revive.transform, "NO THANKS");
        retryButton.onClick.AddPersistentListener(screen, "ClickedRetry");
        // Besides the listeners bound above, ReviveScreen keeps both buttons' objects.
        screen.reviveButton = reviveButton.gameObject;
        screen.retryButton = retryButton.gameObject;
    }

    private static void BuildRateUs(Transform shelf)
    {
        var rateUs = Node("RateUsHud", shelf);
        MakeTmp("Title", rateUs.transform, "ENJOYING THE GAME?");
        var hud = rateUs.AddComponent<RateUsHud>();
        MakeButton("Rate", rateUs.transform, "RATE").onClick.AddPersistentListener(hud, "RateButtonClicked");
        MakeButton("Later", rateUs.transform, "LATER").onClick.AddPersistentListener(hud, "LaterButtonClicked");
        MakeButton("Never", rateUs.transform, "NEVER").onClick.AddPersistentListener(hud, "NeverButtonClicked");
    }

    private static GameObject BuildSettings(Transform shelf, RateUsService rateUs)
    {
        var settings = Node("SettingsMenu", shelf);
        MakeTmp("Title", settings.transform, "SETTINGS");
        var close = MakeButton("Close", settings.transform, "X");
        // The close button gets its own PopupCloseButton, which is also the listener target; the
        // quit screen's No button repeats this.
        close.onClick.AddPersistentListener(close.gameObject.AddComponent<PopupCloseButton>(), "PopupCloseClicked");
        MakeButton("Rate", settings.transform, "RATE US").onClick.AddPersistentListener(rateUs, "RateUsClicked");
        var link = MakeButton("Link", settings.transform, "PRIVACY POLICY");
        // The link target is a field on OnClickOpenURL, and the button gets no onClick listener
        // here.
        link.gameObject.AddComponent<OnClickOpenURL>().Address = "https://example.com/privacy";
        MakeButton("RestorePurchases", settings.transform, "RESTORE PURCHASES").gameObject.AddComponent<RestorePurchasesButton>();
        return settings;
    }

    private static void BuildPause(Transform shelf, GameObject settings)
    {
        var pause = Node("PauseHud", shelf);
        pause.AddComponent<CanvasGroup>();
        var hud = pause.AddComponent<PauseHud>();
        hud.settingsMenu = settings;
        MakeTmp("Title", pause.transform, "PAUSED");
        MakeButton("Resume", pause.transform, "RESUME").onClick.AddPersistentListener(hud, "ResumeClicked");
        MakeButton("Restart", pause.transform, "RESTART").onClick.AddPersistentListener(hud, "RestartClicked");
        MakeButton("MainMenu", pause.transform, "MAIN MENU").onClick.AddPersistentListener(hud, "MainMenuClicked");
        MakeButton("Settings", pause.transform, "SETTINGS").onClick.AddPersistentListener(hud, "SettingsClicked");
    }

    private static void BuildQuit(Transform shelf)
    {
        var quit = Node("QuitHud", shelf);
        MakeTmp("Title", quit.transform, "QUIT GAME?");
        var yes = MakeButton("Yes", quit.transform, "YES");
        // Yes calls OnApplicationQuit by name on a QuitApplication component added to the button.
        yes.onClick.AddPersistentListener(yes.gameObject.AddComponent<QuitApplication>(), "OnApplicationQuit");
        var no = MakeButton("No", quit.transform, "NO");
        no.onClick.AddPersistentListener(no.gameObject.AddComponent<PopupCloseButton>(), "PopupCloseClicked");
    }

    private static void BuildDebugView(Transform shelf)
    {
        var view = Node("DebugView", shelf);
        var display = view.AddComponent<LevelDebugDisplay>();
        // The debug texts use legacy Text rather than TextMeshPro.
        display.LevelNameDisplay = MakeText("LevelName", view.transform, "");
        display.SegmentNameDisplay = MakeText("SegmentName", view.transform, "");
        display.SegmentCountDisplay = MakeText("SegmentCount", view.transform, "");
        display.FPSDisplay = MakeText("FPS", view.transform, "");
    }

    private static void BuildDebugMenu(Transform shelf)
    {
        var menu = Node("DebugMenu", shelf);
        var title = MakeText("Title", menu.transform, "DEBUG MENU");

        var toggleView = MakeButton("ToggleDebugView", menu.transform, "Hide\nDebug View");
        var viewToggle = toggleView.gameObject.AddComponent<ToggleDebugView>();
        // includeInactive is true because the shelf is inactive; without it GetComponentInChildren
        // would skip the label.
        viewToggle.SenderText = toggleView.GetComponentInChildren<Text>(true);
        toggleView.onClick.AddPersistentListener(viewToggle, "PerformToggle");

        var fade = MakeButton("FadeToggle", menu.transform, "Fade\nDebug Toggle");
        var fadeToggle = fade.gameObject.AddComponent<FadeDebugToggle>();
        // The fade toggle gets the menu's title text as well as its own label.
        fadeToggle.ToggleText = title;
        fadeToggle.SenderText = fade.GetComponentInChildren<Text>(true);
        fade.onClick.AddPersistentListener(fadeToggle, "PerformFadeToggle");

        var levelSelection = Node("LevelSelection", menu.transform);
        var selection = levelSelection.AddComponent<DebugLevelSelection>();
        selection.LevelInput = Node("LevelInput", levelSelection.transform).AddComponent<InputField>();
        selection.CurrentLevelDisplay = MakeText("CurrentLevel", levelSelection.transform, "");
        MakeButton("SetLevel", levelSelection.transform, "SET LEVEL").onClick.AddPersistentListener(selection, "SetLevel");

        var testSegments = Node("TestSegments", menu.transform);
        var testList = Node("List", testSegments.transform);
        // One button under List serves as the template for TestSegmentSelection; the colour scheme
        // list below does the same.
        var testTemplate = MakeButton("Template", testList.transform, "Segment");
        var testSelection = testSegments.AddComponent<TestSegmentSelection>();
        testSelection.Template = testTemplate.gameObject;
        MakeButton("Create", testSegments.transform, "CREATE").onClick.AddPersistentListener(testSelection, "CreateNewLayout");

        var schemes = Node("ColorSchemes", menu.transform);
        var schemeList = Node("List", schemes.transform);
        var schemeTemplate = MakeButton("Template", schemeList.transform, "Scheme");
        schemes.AddComponent<ColorSchemeSelection>().Template = schemeTemplate.gameObject;

        // CameraToggle is added with no listener bound here.
        MakeButton("CameraToggle", menu.transform, "Camera").gameObject.AddComponent<CameraToggle>();

        var ads = MakeButton("ToggleAds", menu.transform, "Ads Off");
        var adsToggle = ads.gameObject.AddComponent<ToggleAds>();
        // Both toggles receive their own Button, whose labels start as Ads Off and A Funnel.
        adsToggle.Button = ads;
        ads.onClick.AddPersistentListener(adsToggle, "Toggle");

        var ab = MakeButton("ToggleAB", menu.transform, "A Funnel");
        var abToggle = ab.gameObject.AddComponent<ToggleAB>();
        abToggle.Button = ab;
        ab.onClick.AddPersistentListener(abToggle, "Toggle");
    }

    #endregion

    #region Helpers

    private static GameObject Node(string name, Transform parent)
    {
        // Places the node at the parent's origin.
        return Node(name, parent, Vector3.zero);
    }

    private static GameObject Node(string name, Transform parent, Vector3 localPosition)
    {
        var node = new GameObject(name);
        // false keeps the new object's local transform unchanged under the parent, so the
        // localPosition set next is relative to it.
        node.transform.SetParent(parent, false);
        node.transform.localPosition = localPosition;
        return node;
    }

    private static Material MakeMaterial(string name, Color color)
    {
        var material = new Material();
        material.name = name;
        material.color = color;
        return material;
    }

    private static Renderer AddRenderer(GameObject target, Material material)
    {
        var renderer = target.AddComponent<Renderer>();
        // sharedMaterial assigns the material object itself, so renderers share palette materials
        // instead of getting per-renderer copies.
        renderer.sharedMaterial = material;
        return renderer;
    }

    private static Text MakeText(string name, Transform parent, string value)
    {
        // Legacy UI Text is used for button labels and debug texts, while titles and messages use
        // MakeTmp.
        var text = Node(name, parent).AddComponent<Text>();
        text.text = value;
        return text;
    }

    private static TextMeshProUGUI MakeTmp(string name, Transform parent, string value)
    {
        var text = Node(name, parent).AddComponent<TextMeshProUGUI>();
        text.text = value;
        return text;
    }

    private static Button MakeButton(string name, Transform parent, string label)
    {
        // Each button is an Image and a Button on one node, with a child Label Text holding the
        // caption; the debug menu's GetComponentInChildren<Text> calls rely on that child.
        var node = Node(name, parent);
        node.AddComponent<Image>();
        var button = node.AddComponent<Button>();
        MakeText("Label", node.transform, label);
        return button;
    }

    #endregion
}
