/*
 * Checks when a failed run is offered a revive instead of the fail menu. A revive needs progress
 * past 30 percent of the level, ads enabled and a network connection, and is offered only once per
 * run. The revive screen hides Retry for about two seconds and ignores a Revive click once its
 * countdown has ended.
 */
using CoinRush.Components;
using CoinRush.Enums;
using HyperCasual.PsdkSupport;
using UnityEngine;
using Xunit;

public class ReviveTests : SceneTest
{
    /// <summary>
    /// 0.305 falls just under the 30 percent threshold and 0.315 just over it. The 0.9 rows pass on
    /// progress, but disabled ads or no network still block the revive.
    /// </summary>
    [Theory]
    [InlineData(0.305f, false, false, false)]
    [InlineData(0.315f, false, false, true)]
    [InlineData(0.9f, true, false, false)]
    [InlineData(0.9f, false, true, false)]
    public void ReviveNeedsAReadyVideoAndOverThirtyPercent(float done, bool adsOff, bool offline, bool revive)
    {
        Runner.Wait(0.5f);
        PSDKWrapper.DebugDisableAds = adsOff;
        Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        // Progress is faked by placing the coin at that fraction of LevelSize along z.
        S.Coin.transform.position = new Vector3(0f, 0.6f, S.Layout.LevelSize * done);
        // The check is started directly as a coroutine, and one Step lets it decide which screen
        // to show.
        S.RunManager.StartCoroutine(S.RunManager.CheckForRevive());
        Runner.Step();
        Assert.Equal(revive, Ui.LevelReviveHud.activeSelf);
        Assert.Equal(!revive, Ui.LevelFailedMenu.activeSelf);
    }

    [Fact]
    public void ARevivedRunIsNotOfferedAnotherRevive()
    {
        StartRun();
        FallOff(1f);
        Assert.True(Runner.Click("Revive"));
        Assert.True(WaitFor(() => Ui.StartRunMenu.activeSelf, 2f));
        // A revived run starts with StartType Revive, and the second fall below gets the fail menu
        // with no offer.
        Assert.Equal(RunStartType.Revive, S.RunManager.StartType);
        StartRun();
        FallOff(1f);
        Assert.True(Ui.LevelFailedMenu.activeSelf);
        Assert.False(Ui.LevelReviveHud.activeSelf);
    }

    [Fact]
    public void RetryWaitsTwoSecondsAndReviveIsRefusedAfterTheCountdown()
    {
        StartRun();
        FallOff(1f);
        var screen = Ui.LevelReviveHud.GetComponent<ReviveScreen>();
        Runner.Wait(1.5f);
        // At 1.5 seconds Retry is still hidden, and clicking it then leaves the revive hud open.
        // By 2.2 seconds the button is visible.
        Assert.False(screen.retryButton.activeSelf);
        screen.ClickedRetry();
        Runner.Step();
        Assert.True(Ui.LevelReviveHud.activeSelf);
        Runner.Wait(0.7f);
        Assert.True(screen.retryButton.activeSelf);

        Assert.True(WaitFor(() => Ui.LevelFailedMenu.activeSelf, 5f));
        // Once the countdown has shown the fail menu, a late Revive click changes nothing:
        // StartType stays New.
        screen.ClickedRevive();
        Runner.Wait(0.5f);
        Assert.Equal(RunStartType.New, S.RunManager.StartType);
        Assert.False(Ui.StartRunMenu.activeSelf);
        Assert.True(Ui.LevelFailedMenu.activeSelf);
    }
}
