using System;
using CoinRush.Components;
using HyperCasual;
using HyperCasual.PsdkSupport;
using HyperCasual.RateUs;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

// The game keeps static state: tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene built by the example, with nothing saved, as a first launch.
/// </summary>
public abstract class SceneTest
{
    protected readonly Scene S;

    protected SceneTest()
    {
        FreshStart();
        S = ExampleScene.Build();
        Runner.Use(S);
    }

    /// <summary>A fresh scene and a first launch: nothing saved, the game's and the SDK's statics reset.</summary>
    public static void FreshStart()
    {
        Engine.ClearScene();
        PlayerPrefs.FilePath = null;
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        RateUsService.DidSeePopup = false;
        RateUsService.ShouldShowRateusPopup = false;
        PSDKWrapper.DebugDisableAds = false;
        LogDNA.Sent.Clear();
        AnalyticsService.Clear();
        AbTestService.testData = null;
        InputListener.mouseDown = false;
        typeof(ColorSchemeSelection).GetProperty("Scheme").SetValue(null, null);
    }

    protected LevelInterfaceManager Ui => S.Interface;

    /// <summary>Runs frames until the condition holds; false when it did not within the time.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0; t < seconds; t += Runner.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            Runner.Step();
        }
        return condition();
    }

    /// <summary>Lets the game start, then touches the start menu: the run begins.</summary>
    protected void StartRun()
    {
        Runner.Wait(0.5f);
        Runner.Press(400);
        Runner.Release();
        Runner.Wait(0.5f);
    }

    /// <summary>Starts a run and rolls straight to the level-completed screen.</summary>
    protected void CompleteLevel()
    {
        StartRun();
        Assert.True(WaitFor(() => Ui.LevelCompletedMenu.activeSelf, 30f));
    }

    /// <summary>Steers hard to the side until the run has failed and a revive or fail screen shows.</summary>
    protected void FallOff(float afterSeconds = 0f)
    {
        Runner.Wait(afterSeconds);
        Runner.Press(400);
        Runner.Move(600);
        Assert.True(WaitFor(() => Ui.LevelReviveHud.activeSelf || Ui.LevelFailedMenu.activeSelf));
        Runner.Release();
    }
}
