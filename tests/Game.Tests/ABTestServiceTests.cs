/*
 * Checks how the A/B test service settles an ABTestData asset. Each test sets a campaign, a saved
 * state or the network, initializes the service through the PSDK path and lets the runner play on.
 * It then reads the asset's Group and State and counts the "removeUsers" events sent. The
 * constructor resets the scene and builds a fresh asset with the config's inactive and active
 * names as the only valid responses. The last theory tests LevelOptimizationConfig alone, choosing
 * a level list from a group string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoinRush.Components.ABTest;
using CoinRush.Data;
using HyperCasual;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

public class ABTestServiceTests
{
    private const string GroupA = LevelOptimizationConfig.AbTest.inactive;
    private const string GroupB = LevelOptimizationConfig.AbTest.active;

    private readonly ABTestData data;

    public ABTestServiceTests()
    {
        SceneTest.FreshStart();
        data = ScriptableObject.CreateInstance<ABTestData>();
        data.name = "FunnelTest";
        data.test_key = "FunnelTest";
        data.validResponses = new List<string> { GroupA, GroupB };
    }

    private static int RemoveUsersSent => LogDNA.Sent.Count(sent => sent.name == "removeUsers");

    private void Launch()
    {
        AbTestService.Initialize(AbTestService.PSDK, data);
        // 1.5 seconds is enough for an unanswered request to end: the offline test below finds the
        // state Excluded after one Launch.
        Runner.Wait(1.5f);
    }

    private static void Campaign(string key, string value)
    {
        AnalyticsService.SetCampaign(AbTestService.decisionPoint, new Dictionary<string, object> { { key, value } });
    }

    /// <summary>An engagement response from the analytics server, delivered now.</summary>
    private static void Respond(Dictionary<string, object> response)
    {
        // Engagement results are raised through a non-public method, so reflection calls it on the
        // event system singleton, as if the server had answered the decision point at this moment.
        typeof(PsdkEventSystem).GetMethod("RaiseRequestEngagementComplete", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(PsdkSingleton<PsdkEventSystem>.Instance, new object[] { AbTestService.decisionPoint, response });
    }

    [Theory]
    [InlineData("empty response")]
    [InlineData("no parameters")]
    [InlineData("no gldVersion")]
    [InlineData("empty value")]
    public void AResponseWithoutAGroupFallsBackToControlAndExcludes(string response)
    {
        // No case gives a usable group. The four cases are: no campaign at all, gldVersion at the
        // top of the response instead of under "parameters", the value under another key, or an
        // empty value. Each must end in the control group, Excluded, with exactly one removal
        // sent.
        if (response == "no gldVersion")
        {
            Campaign("version", GroupB);
        }
        if (response == "empty value")
        {
            Campaign("gldVersion", "");
        }
        AbTestService.Initialize(AbTestService.PSDK, data);
        if (response == "no parameters")
        {
            // One step lets the service send its request before the response is raised.
            Runner.Step();
            Respond(new Dictionary<string, object> { { "gldVersion", GroupB } });
        }
        Runner.Wait(1.5f);
        Assert.Equal(AbTestService.ControlGroup, data.Group);
        Assert.Equal("Excluded", data.State);
        Assert.Equal(1, RemoveUsersSent);
    }

    [Fact]
    public void AValidGroupIsIncludedAndSaved()
    {
        Campaign("gldVersion", GroupB);
        Launch();
        Assert.Equal("Included", data.State);
        Assert.Equal(GroupB, data.Group);
        Assert.Equal(0, RemoveUsersSent);
    }

    [Fact]
    public void ASavedGroupNoLongerValidExcludesAndRemovesTheUserOnce()
    {
        data.State = "Included";
        data.Group = "Update0_oldFunnel";
        Launch();
        Assert.Equal("Excluded", data.State);
        Assert.True(data.DidSendRemoveUsers);
        Assert.Equal(1, RemoveUsersSent);
        // The second launch finds DidSendRemoveUsers set and sends nothing more.
        Launch();
        Assert.Equal(1, RemoveUsersSent);
    }

    [Fact]
    public void OfflineAPendingRequestIsExcludedAndRemovalWaitsForTheNetwork()
    {
        Campaign("gldVersion", GroupB);
        Application.internetReachability = NetworkReachability.NotReachable;
        Launch();
        Assert.Equal("Excluded", data.State);
        Assert.Equal(0, RemoveUsersSent);
        // Relaunching while still offline sends no removal either; it goes out once, on the first
        // launch with the network back.
        Launch();
        Assert.Equal(0, RemoveUsersSent);
        Assert.False(data.DidSendRemoveUsers);

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Launch();
        Assert.Equal("Excluded", data.State);
        Assert.Equal(1, RemoveUsersSent);
    }

    [Fact]
    public void AResponseArrivingBeforeTheRequestsEndIsNotOverridden()
    {
        var groups = new List<string>();
        System.Action<ABTestData, string> listener = (d, group) => groups.Add(group);
        AbTestService.OnRecievedConfiguration += listener;
        // Offline, the request cannot succeed, so only the response delivered by hand after one
        // step can set the group; the listener must see it exactly once and the state stays
        // Included after the request ends.
        Application.internetReachability = NetworkReachability.NotReachable;
        AbTestService.Initialize(AbTestService.PSDK, data);
        Runner.Step();
        Respond(new Dictionary<string, object> { { "parameters", new Dictionary<string, object> { { "gldVersion", GroupB } } } });
        Runner.Wait(1.5f);
        AbTestService.OnRecievedConfiguration -= listener;
        Assert.Equal(new[] { GroupB }, groups);
        Assert.Equal("Included", data.State);
    }

    [Theory]
    [InlineData(GroupB, true)]
    [InlineData(GroupA, false)]
    [InlineData(LevelOptimizationConfig.AbTest.control, false)]
    [InlineData("update1_newlevelfunnelb", false)]
    [InlineData("", false)]
    [InlineData(null, false)]
    public void OnlyTheExactBGroupSelectsTheOptimizedList(string group, bool optimized)
    {
        var holder = new GameObject("LevelOptimizationConfig");
        // Components added to an inactive object get Awake and OnEnable only on activation, so
        // both lists are in place before the config's callbacks run.
        holder.SetActive(false);
        var config = holder.AddComponent<LevelOptimizationConfig>();
        config.LevelsListDefault = ScriptableObject.CreateInstance<LevelListData>();
        config.LevelsListOptimized = ScriptableObject.CreateInstance<LevelListData>();
        holder.SetActive(true);
        // The opposite state is set first, so the assertions show that HandleResponse itself chose
        // the list.
        config.SetBTest(!optimized);
        config.HandleResponse(group);
        Assert.Same(optimized ? config.LevelsListOptimized : config.LevelsListDefault, config.LevelsList);
        Assert.Equal(optimized, config.IsABTestActive());
    }
}
