using System.Linq;
using CoinRush.Data;
using CoinRush.Enums;
using HyperCasual.PsdkSupport;
using UnityEngine;
using Xunit;

public class ScreenStackTests : SceneTest
{
    [Fact]
    public void PushHidesThePreviousTopAndPopShowsItAgain()
    {
        StartRun();
        Assert.True(Runner.Click("Pause"));
        Assert.False(Ui.LevelHud.activeSelf);
        Assert.True(Ui.PauseHud.activeSelf);
        Assert.True(Runner.Click("Settings"));
        Assert.False(Ui.PauseHud.activeSelf);
        Assert.True(Ui.SettingsMenu.activeSelf);

        Assert.True(Runner.Click("Close"));
        Assert.False(Ui.SettingsMenu.activeSelf);
        Assert.True(Ui.PauseHud.activeSelf);
        Assert.True(Runner.Click("Resume"));
        Assert.True(Ui.LevelHud.activeSelf);
        Assert.Equal(new[] { Ui.LevelHud }, Ui.activeScreens);
    }

    [Fact]
    public void BackWithNothingOpenOpensQuitAndLeavesASingleScreen()
    {
        Runner.Wait(0.5f);
        Runner.Execute("back");
        Assert.True(Ui.QuitHud.activeSelf);
        Runner.Execute("back");
        Assert.True(Ui.QuitHud.activeSelf);
        Assert.Equal(new[] { Ui.QuitHud }, Ui.activeScreens);
    }

    [Fact]
    public void BackOnTheFailedScreenRetries()
    {
        PSDKWrapper.DebugDisableAds = true;
        StartRun();
        FallOff();
        Assert.True(Ui.LevelFailedMenu.activeSelf);
        Runner.Execute("back");
        Assert.True(WaitFor(() => Ui.StartRunMenu.activeSelf, 2f));
        Assert.False(Ui.LevelFailedMenu.activeSelf);
        Assert.Equal(RunStartType.Retry, S.RunManager.StartType);
        Assert.Equal(0, S.Funnel.CurrentLevel);
    }

    [Fact]
    public void BackOnRateUsPopsItAndShowsCompleted()
    {
        PlayerPrefs.SetInt(GamePrefs.CurrentLevel, 4);
        StartRun();
        Assert.True(WaitFor(() => Ui.RateUsHud.activeSelf, 30f));
        Assert.False(Ui.LevelCompletedMenu.activeSelf);
        Runner.Execute("back");
        Assert.False(Ui.RateUsHud.activeSelf);
        Assert.True(Ui.LevelCompletedMenu.activeSelf);
        Assert.Same(Ui.LevelCompletedMenu, Ui.activeScreens.Last());
    }
}
