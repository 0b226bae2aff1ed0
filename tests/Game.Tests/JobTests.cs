/*
 * Plays the example scene frame by frame through the runner: presses, moves, clicks and the back
 * key drive the game, and each test asserts on scene objects, saved prefs, UI texts and captured
 * console output. The constructor redirects Console into a string buffer and Dispose restores it,
 * so log lines written by ad, rating and URL calls can be matched by substring. Helpers read texts
 * of active objects, the coin's face material, floor materials and heading, and set up obstacle
 * runs or relaunches. Each test ends by asserting no engine errors, except Job11, which accepts
 * only errors mentioning ResetLevelAndRetry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using CoinRush.Components;
using CoinRush.Components.ABTest;
using CoinRush.Data;
using CoinRush.Enums;
using HyperCasual;
using HyperCasual.PsdkSupport;
using HyperCasual.RateUs;
using TabTale.Plugins.PSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job in jobs.md, played through the example's scene.
/// </summary>
public class JobTests : SceneTest, IDisposable
{
    private readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public JobTests()
    {
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    private string Log => log.ToString();

    /// <summary>
    /// FindActive gives null when no active object has the name, as Job09's Retry check shows, so
    /// Tmp and DebugText return null for hidden texts instead of throwing.
    /// </summary>
    private static string Tmp(string name) => Runner.FindActive<TextMeshProUGUI>(name)?.text;

    private static string DebugText(string name) => Runner.FindActive<Text>(name)?.text;

    /// <summary>
    /// Label has no null check and throws if the button is not active.
    /// </summary>
    private static string Label(string button) => Runner.FindActive<Button>(button).GetComponentInChildren<Text>().text;

    private static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Runner.Step();
    }

    /// <summary>
    /// The true argument finds the slider even while the HUD or the slider itself is inactive.
    /// </summary>
    private Slider Progress => Ui.LevelHud.GetComponentInChildren<Slider>(true);

    private Material Face => S.Coin.graphics.Find("Face").GetComponent<Renderer>().sharedMaterial;

    /// <summary>
    /// In the rendering stub material and sharedMaterial are one field, so Floor returns the shared
    /// asset itself and Assert.Same can compare it with a scheme's FloorMaterial.
    /// </summary>
    private static Material Floor(GameObject segment) => segment.transform.Find("Floor").GetComponent<Renderer>().material;

    /// <summary>
    /// Heading in degrees, Atan2(x, z) of the forward vector: straight ahead (0, 0, 1) gives 0, and
    /// (1, 0, 1) gives 45, positive toward +x.
    /// </summary>
    private static float Yaw => (float)(Math.Atan2(Coin.Instance.transform.forward.x, Coin.Instance.transform.forward.z) * 180.0 / Math.PI);

    private float HitObstacle()
    {
        float hitAt = -1f;
        // The handler is added before the run, so the first collision is caught; hitAt stays -1
        // until then, and the wait fails after 3 seconds without a hit.
        S.Coin.CollidedWithObstacle += (sender, args) => hitAt = Time.time;
        Runner.Wait(0.5f);
        // The debug buttons pick the obstacle layout and rebuild the level before the run starts.
        Runner.Click("Obstacles");
        Runner.Click("Create");
        StartRun();
        Runner.Press(400);
        Runner.Move(500);
        Assert.True(WaitFor(() => hitAt >= 0f, 3f));
        Runner.Release();
        return hitAt;
    }

    private static Scene Relaunch()
    {
        // PlayerPrefs survive this, as a relaunched app would see them; Job15 deletes them itself
        // when it needs a fresh start.
        Engine.ClearScene();
        var scene = ExampleScene.Build();
        Runner.Use(scene);
        return scene;
    }

    public class SpawnProbe : MonoBehaviour
    {
        /// <summary>
        /// The list is static, so entries persist across tests until cleared.
        /// </summary>
        public static readonly List<GameObject> Spawned = new List<GameObject>();

        private void Awake()
        {
            Spawned.Add(gameObject);
        }
    }

    [Fact]
    public void Job01_GameStart()
    {
        GamePrefs.SetCurrentLevel(2);
        GamePrefs.SetLevelCamera(1);
        Runner.Wait(0.5f);
        Assert.True(Ui.StartRunMenu.activeInHierarchy);
        // The funnel holds a different list object from DefaultLevels with as many levels.
        Assert.NotSame(S.DefaultLevels, S.Funnel.LevelList);
        Assert.Equal(S.DefaultLevels.Levels.Count, S.Funnel.LevelList.Levels.Count);
        Assert.Equal(2, S.Funnel.CurrentLevel);
        var segments = S.Layout.Layout.Select(g => g.GetComponent<Segment>()).Append(S.Layout.EndSegment.GetComponent<Segment>()).ToList();
        Assert.Equal("NewStart", segments[0].name);
        Assert.Equal("TestEndWelmevia", segments.Last().name);
        // Each segment must start within 0.01 of where the previous one ends and carry a
        // SegmentStart marker.
        for (int i = 1; i < segments.Count; i++)
        {
            Assert.True((segments[i].StartPos.position - segments[i - 1].EndPos.position).magnitude < 0.01f);
            Assert.NotNull(segments[i].GetComponentInChildren<SegmentStart>());
        }
        Assert.Same(S.Layout.ColorScheme.FloorMaterial, Floor(segments[1].gameObject));
        Assert.NotEqual(new Vector3(-20f, -4f, 60f), S.Root.transform.Find("Background").Find("Hills").localPosition);
        // The saved camera 1 selects the second virtual camera.
        Assert.True(S.VirtualCameras[1].activeSelf && !S.VirtualCameras[0].activeSelf);
        Assert.True(S.DebugManager.DebugView.activeInHierarchy && S.DebugManager.DebugMenu.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job02_StartRun()
    {
        Runner.Wait(0.5f);
        // Before the run the coin waits at the common start z; a press and release starts the run.
        Assert.Equal(S.CommonSegments.CoinStartPosition.z, S.Coin.transform.position.z, 2);
        Runner.Press(400);
        Runner.Release();
        Runner.Wait(0.5f);
        Assert.False(Ui.StartRunMenu.activeInHierarchy);
        Assert.True(Ui.LevelHud.activeInHierarchy);
        // Fresh prefs start at level index 0, shown one-based: LEVEL 1, current 1, next 2.
        Assert.Equal("LEVEL 1", Tmp("LevelName"));
        Assert.Equal("1", Tmp("Current"));
        Assert.Equal("2", Tmp("Next"));
        Assert.True(Ui.TutorialHud.activeInHierarchy);
        Assert.True(S.Coin.alive && S.Joystick.Connected);
        Assert.True(S.Coin.transform.position.z > S.CommonSegments.CoinStartPosition.z + 2f);
        Assert.Same(S.Coin.FollowTarget, S.VirtualCameras[0].GetComponent<CinemachineVirtualCamera>().Follow);
        Assert.True(WaitFor(() => !Ui.TutorialHud.activeInHierarchy, 2.5f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job03_Steer()
    {
        StartRun();
        Runner.Press(400);
        Runner.Move(450);
        Runner.Wait(0.5f);
        // The heading follows the offset from the press point at 0.1 degree per unit: (450 - 400)
        // x 0.1 = 5, then (300 - 400) x 0.1 = -10.
        Assert.InRange(Yaw, 4.9f, 5.1f);
        Runner.Move(300);
        Runner.Wait(0.5f);
        Assert.InRange(Yaw, -10.1f, -9.9f);
        Assert.Same(S.Coin.GetComponent<CoinFace>().HappyMaterial, Face);
        Runner.Release();
        // After release the heading is kept, so the coin runs off the side, with |x| beyond half
        // the floor width, and its face turns stressed while it is still alive.
        Runner.Wait(0.3f);
        Assert.InRange(Yaw, -10.1f, -9.9f);
        Assert.True(WaitFor(() => Face == S.Coin.GetComponent<CoinFace>().StressedMaterial, 3f));
        Assert.True(S.Coin.alive);
        Assert.True(Math.Abs(S.Coin.transform.position.x) > ExampleScene.FloorWidth / 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job04_Progress()
    {
        var entered = new List<string>();
        var left = new List<string>();
        S.Coin.EnteringSegment += (sender, args) => entered.Add(args.Target.name);
        S.Coin.LeavingSegment += (sender, args) => left.Add(args.Target.name);
        StartRun();
        Runner.Wait(3f);
        var names = S.Layout.Layout.Select(g => g.name).ToList();
        // In 3 seconds the coin passes two boundaries: it enters layout segments 1 and 2 and
        // leaves segments 0 and 1.
        Assert.Equal(2, entered.Count);
        Assert.Equal(names.Skip(1).Take(2), entered);
        Assert.Equal(names.Take(2), left);
        Assert.Equal(entered.Last(), DebugText("SegmentName"));
        Assert.EndsWith("/" + S.Layout.LayoutTemplate.Count, DebugText("SegmentCount"));
        // Progress is the coin's z over the level size, checked to two decimals.
        Assert.Equal(S.Coin.transform.position.z / S.Layout.LevelSize, Progress.value, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job05_CompleteLevel()
    {
        GamePrefs.SetCurrentLevel(2);
        CompleteLevel();
        // Completing level index 2 saves 3 as current and 2 as highest completed.
        Assert.Equal(3, GamePrefs.GetCurrentLevel());
        Assert.Equal(2, GamePrefs.GetHighestCompletedLevel());
        Assert.Contains("ShowInterstitial::PostLevel", Log);
        Assert.False(S.Joystick.Connected);
        Assert.True(S.TunnelCamera.activeSelf && !S.EnterCamera.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        var end = S.Layout.EndSegment;
        // The coin lands between the end segment's landing target and its wall, lined up with the
        // target's x.
        Assert.InRange(S.Coin.transform.position.z, end.LandingTarget.position.z, end.Wall.transform.position.z);
        Assert.Equal(end.LandingTarget.position.x, S.Coin.transform.position.x, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job06_NextLevel()
    {
        CompleteLevel();
        var previous = S.Layout.EndSegment;
        Runner.Click("Next");
        // Right after Next, the old end segment's end point is at the origin and the coin is
        // behind it at negative z.
        Assert.True(previous.End.position.magnitude < 0.01f);
        Assert.True(S.Coin.transform.position.z < 0f);
        Runner.Wait(0.5f);
        Assert.Equal("Segment", S.Layout.Layout[0].name);
        Assert.Same(previous, S.Layout.PreviousEndSegment);
        Assert.False(Ui.StartRunMenu.activeInHierarchy);
        Assert.Equal("LEVEL 2", Tmp("LevelName"));
        Assert.True(S.Coin.alive);
        Assert.False(previous.Wall.activeSelf);
        // previous == null uses the engine's equality, which turns true once the object is
        // destroyed; this waits up to 5 seconds for that.
        Assert.True(WaitFor(() => previous == null, 5f));
        Assert.True(S.Coin.transform.position.z > S.Layout.Layout[1].transform.position.z);
        // Gravity and forward speed are back to their normal values for the new run.
        Assert.Equal(-9.81f, Physics.gravity.y, 3);
        Assert.Equal(S.Coin.OriginalForwardSpeed, S.Coin.CoinForwardSpeed);
        Assert.True(S.Joystick.Connected);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job07_Fall()
    {
        StartRun();
        // Offline, no revive is offered: the failed menu appears between 1.5 and 2 seconds after
        // death.
        Application.internetReachability = NetworkReachability.NotReachable;
        Runner.Press(400);
        Runner.Move(600);
        Assert.True(WaitFor(() => !S.Coin.alive, 5f));
        Assert.Null(S.VirtualCameras[0].GetComponent<CinemachineVirtualCamera>().Follow);
        Runner.Wait(1.5f);
        Assert.False(Ui.LevelFailedMenu.activeInHierarchy);
        Assert.True(WaitFor(() => Ui.LevelFailedMenu.activeInHierarchy, 0.5f));
        Assert.False(Ui.LevelReviveHud.activeInHierarchy);
        Assert.Contains("ShowInterstitial::Fail", Log);
        // The percentage is progress truncated to a whole percent; for example, 0.237 gives "23%".
        var reached = (int)(Progress.value * 100);
        Assert.True(reached > 0);
        Assert.Equal(reached + "%", Tmp("Percentage"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job08_Obstacle()
    {
        float diedAt = -1f;
        S.Coin.Died += (sender, args) => diedAt = Time.time;
        S.HitParticles.AddComponent<SpawnProbe>();
        // The list is cleared after AddComponent, so any entry Awake made for the particle source
        // itself does not count.
        SpawnProbe.Spawned.Clear();
        var hitAt = HitObstacle();
        // Right after the hit, the main virtual camera shakes with amplitude above 0.5, and
        // exactly one active hit particle has spawned.
        Assert.True(S.VirtualCameras[0].GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain > 0.5f);
        Assert.Single(SpawnProbe.Spawned, p => p.activeSelf);
        Assert.True(WaitFor(() => diedAt >= 0f, 1f));
        // Death follows the hit by about half a second (0.45 to 0.55).
        Assert.InRange(diedAt - hitAt, 0.45f, 0.55f);
        Assert.Same(S.Coin.GetComponent<CoinFace>().StressedMaterial, Face);
        Assert.True(WaitFor(() => Ui.LevelReviveHud.activeInHierarchy || Ui.LevelFailedMenu.activeInHierarchy, 2f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job09_Revive()
    {
        StartRun();
        FallOff(3f);
        // Online, FallOff(3f) leaves the revive HUD with a counter of 5; the Retry button shows
        // only after about two seconds.
        Assert.True(Ui.LevelReviveHud.activeInHierarchy);
        Assert.Equal("5", Tmp("Counter"));
        Assert.Null(Runner.FindActive<Button>("Retry"));
        Runner.Wait(2.1f);
        Assert.NotNull(Runner.FindActive<Button>("Retry"));
        var reached = S.RunManager.GetLastActiveSegment();
        var size = S.Layout.LevelSize;
        Runner.Click("Revive");
        Back();
        Assert.Contains("PSDKWrapper::ShowRV", Log);
        Runner.Wait(0.5f);
        Assert.DoesNotContain("ShowInterstitial::Fail", Log);
        Assert.True(Ui.StartRunMenu.activeInHierarchy);
        // The revived layout opens with a Revive segment followed by the segment the coin had
        // reached.
        Assert.Equal("Revive", S.Layout.Layout[0].name);
        Assert.Equal(reached, S.Layout.Layout.Append(S.Layout.EndSegment.gameObject).ElementAt(1).name);
        StartRun();
        Assert.True(S.Coin.alive);
        Assert.True(Progress.value > S.Coin.transform.position.z / size + 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job10_Retry()
    {
        StartRun();
        Application.internetReachability = NetworkReachability.NotReachable;
        FallOff();
        // Retry rebuilds the same layout by name with new objects (the old segment is destroyed),
        // puts the coin back at the start and keeps level index 0.
        var names = S.Layout.Layout.Select(g => g.name).ToList();
        var old = S.Layout.Layout[1];
        Runner.Click("Retry");
        Assert.True(WaitFor(() => Ui.StartRunMenu.activeInHierarchy, 1f));
        Assert.Contains("ShowInterstitial::Retry", Log);
        Assert.False(Ui.LevelFailedMenu.activeInHierarchy);
        Assert.True(old == null);
        Assert.Equal(names, S.Layout.Layout.Select(g => g.name));
        Assert.Equal(S.CommonSegments.CoinStartPosition.z, S.Coin.transform.position.z, 1);
        StartRun();
        Assert.Equal("LEVEL 1", Tmp("LevelName"));
        Assert.Equal(0, GamePrefs.GetCurrentLevel());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job11_Pause()
    {
        StartRun();
        Runner.Click("Pause");
        Assert.True(Ui.PauseHud.activeInHierarchy);
        var z = S.Coin.transform.position.z;
        Runner.Wait(0.5f);
        Assert.Equal(z, S.Coin.transform.position.z);
        Runner.Click("Settings");
        Assert.True(Ui.SettingsMenu.activeInHierarchy && !Ui.PauseHud.activeInHierarchy);
        Runner.Click("Close");
        Assert.True(Ui.PauseHud.activeInHierarchy);
        Runner.Click("Resume");
        Assert.True(Ui.LevelHud.activeInHierarchy && !Ui.PauseHud.activeInHierarchy && Time.timeScale == 1f);
        // Only the level HUD remains on the screen stack after Resume.
        Assert.Equal(new[] { Ui.LevelHud }, Ui.activeScreens);
        Back();
        Assert.True(Ui.PauseHud.activeInHierarchy && Time.timeScale == 0f);
        Runner.Click("Resume");
        // An application pause during play opens the pause HUD and stops time, just like the back
        // key.
        Engine.SendApplicationPause(true);
        Runner.Step();
        Assert.True(Ui.PauseHud.activeInHierarchy && Time.timeScale == 0f);
        Runner.Click("Restart");
        Assert.True(WaitFor(() => Ui.StartRunMenu.activeInHierarchy, 1f));
        Assert.False(Ui.PauseHud.activeInHierarchy);
        Assert.Equal(S.CommonSegments.CoinStartPosition.z, S.Coin.transform.position.z, 1);
        Assert.All(Engine.Errors, e => Assert.Contains("ResetLevelAndRetry", e));
    }

    [Fact]
    public void Job12_BackKey()
    {
        GamePrefs.SetCurrentLevel(4);
        Runner.Wait(0.5f);
        Back();
        Assert.True(Ui.QuitHud.activeInHierarchy);
        Back();
        // A second back press keeps the quit HUD open without stacking it twice.
        Assert.True(Ui.QuitHud.activeInHierarchy);
        Assert.Equal(new[] { Ui.QuitHud }, Ui.activeScreens);
        Runner.Click("No");
        StartRun();
        // Level index 4 completes within 30 seconds of running, and then the rate-us HUD shows.
        Assert.True(WaitFor(() => Ui.RateUsHud.activeInHierarchy, 30f));
        Back();
        Assert.True(Ui.LevelCompletedMenu.activeInHierarchy && !Ui.RateUsHud.activeInHierarchy);
        Assert.Same(Ui.LevelCompletedMenu, Ui.activeScreens.Last());
        Back();
        Runner.Wait(0.5f);
        Assert.False(Ui.LevelCompletedMenu.activeInHierarchy);
        // Closing the completed menu with back moves on: index 5 shows as LEVEL 6.
        Assert.Equal("LEVEL 6", Tmp("LevelName"));
        FallOff(3f);
        Assert.True(Ui.LevelReviveHud.activeInHierarchy);
        Back();
        Assert.True(WaitFor(() => Ui.LevelFailedMenu.activeInHierarchy, 1f));
        Assert.False(Ui.LevelReviveHud.activeInHierarchy);
        Back();
        Assert.True(WaitFor(() => Ui.StartRunMenu.activeInHierarchy, 1f));
        Assert.False(Ui.LevelFailedMenu.activeInHierarchy);
        // Back on the failed menu retries the same level, index 5.
        Assert.Equal(RunStartType.Retry, S.RunManager.StartType);
        Assert.Equal(5, S.Funnel.CurrentLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job13_SettingsAndQuit()
    {
        Runner.Wait(0.5f);
        Runner.Click("Settings");
        Assert.True(Ui.SettingsMenu.activeInHierarchy);
        Runner.Click("Link");
        Assert.Contains("Application::OpenURL::https://example.com/privacy", Log);
        Runner.Click("Close");
        Assert.False(Ui.SettingsMenu.activeInHierarchy);
        Assert.True(Ui.StartRunMenu.activeInHierarchy);
        Back();
        Runner.Click("No");
        Assert.False(Ui.QuitHud.activeInHierarchy);
        // Answering No keeps the app running; Yes quits it.
        Assert.False(Engine.HasQuit);
        Back();
        Runner.Click("Yes");
        Assert.True(Engine.HasQuit);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job14_RateUs()
    {
        GamePrefs.SetCurrentLevel(4);
        StartRun();
        Assert.True(WaitFor(() => Ui.RateUsHud.activeInHierarchy, 30f));
        Assert.False(Ui.LevelCompletedMenu.activeInHierarchy);
        Runner.Click("Later");
        Assert.False(Ui.RateUsHud.activeInHierarchy);
        Assert.True(Ui.LevelCompletedMenu.activeInHierarchy);
        Runner.Click("Rate");
        Assert.True(Ui.RateUsHud.activeInHierarchy);
        Runner.Click("Rate");
        Assert.Contains("RequestRateUs::", Log);
        Assert.True(Ui.LevelCompletedMenu.activeInHierarchy && !Ui.RateUsHud.activeInHierarchy);
        Runner.Click("Rate");
        Runner.Click("Never");
        Assert.True(Ui.LevelCompletedMenu.activeInHierarchy && !Ui.RateUsHud.activeInHierarchy);
        // Even with the seen flag reset, Never keeps the popup from showing again.
        RateUsService.DidSeePopup = false;
        Assert.False(S.RateUsService.WillShowRateUsPopup());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job15_ABTest()
    {
        AnalyticsService.SetCampaign(AbTestService.decisionPoint,
            new Dictionary<string, object> { { "gldVersion", LevelOptimizationConfig.AbTest.active } });
        Runner.Wait(1f);
        Assert.Equal("Included", S.ABTestData.State);
        Assert.Equal(LevelOptimizationConfig.AbTest.active, S.ABTestData.Group);
        // This launch still plays LevelsDefault although a config created now picks the optimized
        // list; only the relaunch loads LevelsOptimized.
        Assert.Equal("LevelsDefault", S.Funnel.LevelList.name);
        new GameObject("LevelOptimizationConfig").AddComponent<LevelOptimizationConfig>();
        Assert.Same(S.LevelConfig.LevelsListOptimized, LevelOptimizationConfig.instance.LevelsList);
        var next = Relaunch();
        Runner.Wait(0.5f);
        Assert.Equal("LevelsOptimized", next.Funnel.LevelList.name);
        PlayerPrefs.DeleteAll();
        next = Relaunch();
        Application.internetReachability = NetworkReachability.NotReachable;
        Runner.Wait(0.5f);
        // With prefs deleted and no network, the state is Pending at 0.5 seconds and Excluded by
        // 1.5 without a removal; exactly one removal has been sent after two more launches.
        Assert.Equal("Pending", next.ABTestData.State);
        Runner.Wait(1f);
        Assert.Equal("Excluded", next.ABTestData.State);
        Assert.DoesNotContain(LogDNA.Sent, e => e.name == "removeUsers");
        Relaunch();
        Runner.Wait(0.5f);
        Relaunch();
        Runner.Wait(0.5f);
        Assert.Single(LogDNA.Sent, e => e.name == "removeUsers");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job16_DebugMenu()
    {
        Application.internetReachability = NetworkReachability.NotReachable;
        Runner.Wait(0.5f);
        Runner.Click("ToggleDebugView");
        Runner.Click("FadeToggle");
        Assert.False(S.DebugManager.DebugView.activeSelf);
        Assert.Null(DebugText("Title"));
        var first = S.Layout.Layout[0];
        Runner.Type("LevelInput", "3");
        Runner.Click("SetLevel");
        Assert.True(first == null);
        // The level input is one-based: typing 3 sets index 2 and rebuilds the level, and -4 is
        // clamped to 0.
        Assert.Equal(2, S.Funnel.CurrentLevel);
        Assert.Equal(2, GamePrefs.GetCurrentLevel());
        Runner.Type("LevelInput", "-4");
        Runner.Click("SetLevel");
        Assert.Equal(0, GamePrefs.GetCurrentLevel());
        Runner.Click("Obstacles");
        Runner.Click("Straight");
        // The label counts the clicks on a segment button, "[1]" after one.
        Assert.Equal("Straight [1]", Label("Straight"));
        Runner.Click("Create");
        Assert.Equal(new[] { "NewStart", "Obstacles", "Straight" }, S.Layout.Layout.Select(g => g.name));
        Runner.Click("Night");
        Assert.Same(S.SchemeMap.AvailableSchemes[2].FloorMaterial, Floor(S.Layout.Layout[1]));
        // Night switches the floor to available scheme 2, and a second click returns it to the
        // layout's own scheme.
        Runner.Click("Night");
        Assert.Same(S.Layout.ColorScheme.FloorMaterial, Floor(S.Layout.Layout[1]));
        Runner.Click("CameraToggle");
        Runner.Click("ToggleAds");
        Runner.Click("ToggleAB");
        Assert.True(S.VirtualCameras[1].activeSelf && GamePrefs.GetLevelCamera() == 1);
        Assert.True(PSDKWrapper.DebugDisableAds);
        Assert.Same(S.OptimizedLevels, S.LevelConfig.LevelsList);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job17_DebugView()
    {
        Runner.Wait(2f);
        Assert.Equal(S.Funnel.LevelList.name, DebugText("LevelName"));
        Assert.Equal(S.Layout.LayoutTemplate[0].name, DebugText("SegmentName"));
        Assert.Equal("1/" + S.Layout.LayoutTemplate.Count, DebugText("SegmentCount"));
        Assert.StartsWith("60fps", DebugText("FPS"));
        Engine.Frame(0.1f);
        // One 0.1-second frame drops the reading from 60 to 40 fps.
        Assert.StartsWith("40fps", DebugText("FPS"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job18_NoInternetPopup()
    {
        Runner.Wait(0.5f);
        Ui.ShowNoInternetConnectionMessage();
        Assert.True(S.NoInternetHUD.Popup.activeInHierarchy);
        Assert.True(Ui.ArePopupsOpen());
        Back();
        // Back closes the no-internet popup first; only the next back opens the quit HUD.
        Assert.False(S.NoInternetHUD.Popup.activeInHierarchy);
        Assert.False(Ui.ArePopupsOpen());
        Assert.False(Ui.QuitHud.activeInHierarchy);
        Back();
        Assert.True(Ui.QuitHud.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job19_GameReset()
    {
        StartRun();
        FallOff(1f);
        var markers = S.Root.GetComponentsInChildren<SegmentStart>(true).Select(m => m.GetComponent<Collider>()).ToList();
        Assert.Contains(markers, m => !m.enabled);
        // Some markers are disabled after the fall; RunManager.CoinFell revives the coin at rest
        // and re-enables every marker.
        S.RunManager.CoinFell();
        Assert.True(S.Coin.alive);
        Assert.Equal(Vector3.zero, S.Coin.Body.velocity);
        Assert.All(markers, m => Assert.True(m.enabled));
        Assert.True(WaitFor(() => !S.Coin.alive, 3f));
        S.GM.CoinFell();
        Assert.True(S.Coin.alive);
        Assert.Equal(Vector3.zero, S.Coin.Body.velocity);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job20_SpeedPad()
    {
        Runner.Wait(0.5f);
        Runner.Click("SpeedPad");
        Runner.Click("Create");
        StartRun();
        var pad = S.Layout.Layout[1].GetComponentInChildren<Accelerator>().transform.position.z;
        Assert.True(WaitFor(() => S.Coin.transform.position.z > pad, 3f));
        // On the pad, forward speed is 15.9; once the coin is 3.5 past it, speed is easing down
        // between 10.5 and 15.8, and a second later it is back at 9.9.
        Assert.Equal(15.9f, S.Coin.Body.velocity.z, 1);
        Assert.True(WaitFor(() => S.Coin.transform.position.z > pad + 3.5f, 1f));
        Runner.Step();
        Assert.InRange(S.Coin.Body.velocity.z, 10.5f, 15.8f);
        Runner.Wait(1f);
        Assert.Equal(9.9f, S.Coin.Body.velocity.z, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job21_Cameras()
    {
        var noise = S.VirtualCameras[0].GetComponent<CinemachineBasicMultiChannelPerlin>();
        var hitAt = HitObstacle();
        // Waits until one second after the hit: amplitude is then near 0.5 and frequency near 3,
        // and both are gone by 2.1 seconds.
        Runner.Wait(1f - (Time.time - hitAt));
        Assert.InRange(noise.m_AmplitudeGain, 0.45f, 0.55f);
        Assert.InRange(noise.m_FrequencyGain, 2.7f, 3.3f);
        Runner.Wait(1.1f);
        Assert.Equal(0f, noise.m_AmplitudeGain);
        S.Tuning.CameraFOV = 45f;
        S.Tuning.CameraYpos = 6f;
        S.Tuning.playerX = 0.3f;
        // SetParams applies the tuning values: field of view 45, follow offset y 6 and screen x
        // 0.3; the offset's z of -7 and screen y of 0.6 are not set by this test.
        CameraController.Instance.SetParams();
        var camera = S.VirtualCameras[0];
        Assert.Equal(45f, camera.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView);
        Assert.Equal(new Vector3(0f, 6f, -7f), camera.GetComponent<CinemachineTransposer>().m_FollowOffset);
        Assert.Equal(0.3f, camera.GetComponent<CinemachineComposer>().m_ScreenX);
        Assert.Equal(0.6f, camera.GetComponent<CinemachineComposer>().m_ScreenY);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Job22_SmallPublicCalls()
    {
        Runner.Wait(0.5f);
        var prefab = new GameObject("UiPrefab");
        var ui = new InGameUI { Level = prefab };
        ui.Generate();
        Assert.Equal("UiPrefab(Clone)", ui.Level.name);
        Assert.Null(ui.LevelCompleted);
        var squeeze = prefab.AddComponent<SqueezeForIphoneX>();
        squeeze.scaleValue = new Vector2(0.9f, 0.5f);
        squeeze.Squeeze();
        // Squeeze multiplies the scale on each call: twice with (0.9, 0.5) gives (0.81, 0.25), and
        // z stays 1.
        squeeze.Squeeze();
        Assert.True((new Vector3(0.81f, 0.25f, 1f) - prefab.transform.localScale).magnitude < 0.001f);
        var start = S.MainCamera.transform.position;
        S.MainCamera.transform.position = new Vector3(9f, 9f, 9f);
        S.MainCamera.GetComponent<TransformReset>().Reset();
        Assert.Equal(start, S.MainCamera.transform.position);
        GamePrefs.SetFTUE(3);
        Assert.Equal(3, GamePrefs.GetFTUE());
        var rateUs = Ui.RateUsHud.GetComponent<RateUsHud>();
        // Back on the rate-us HUD is handled only after RateUsClicked has opened it, and then it
        // closes the HUD.
        Assert.False(rateUs.ProcessBackButton());
        S.RateUsService.RateUsClicked();
        Runner.Step();
        Assert.True(rateUs.ProcessBackButton());
        Assert.False(Ui.RateUsHud.activeInHierarchy);
        Runner.Click("Settings");
        Assert.Null(Runner.FindActive<Button>("RestorePurchases"));
        Assert.Empty(Engine.Errors);
    }
}
