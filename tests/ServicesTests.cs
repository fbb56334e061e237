using System;
using System.Collections.Generic;
using System.Reflection;
using Analytics;
using Localization;
using UnityEngine;
using Xunit;
using Zenject;

public class ServicesTests : IDisposable
{
    /// <summary>The common services' lines of GlobalInstaller, in its order.</summary>
    private class ServicesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Installer<CommonSubmoduleInstaller>.Install(Container);
            Installer<LocalizationInstaller<GoogleSheetsLocalizationController>>.Install(Container);
            Installer<InternetConnectionInstaller<InternetConnection>>.Install(Container);
            Container.BindInterfacesAndSelfTo<ScreenNeverSleep>().AsSingle().NonLazy();
            Container.Bind<IAnalyticsService>().To<AppMetricaService>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsBaseEventsSender>().AsSingle();
        }
    }

    public ServicesTests()
    {
        Player.Reset();
        AppMetrica.ReportedEvents.Clear();
        NativeDialogs.Shown.Clear();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static DiContainer StartProject()
    {
        Player.Prefab("ProjectContext", project => project.AddComponent<ServicesInstaller>());
        return ProjectContext.Instance.Container;
    }

    private static ReportedEvent LastEvent => AppMetrica.ReportedEvents[AppMetrica.ReportedEvents.Count - 1];

    [Fact]
    public void GameStartAndFinish_ReachAppMetricaAsGameEvents()
    {
        var clock = StartProject().Resolve<AppTimeCounterService>();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        // As the games build them: start_L_{5 + wins}, then Time_to_finish_L_{5 + wins} with the whole
        // minutes of the session clock matched against PeriodDatas1.
        var startGameTime = clock.CurrentSessionTimer;
        AnalyticsController.LogEventToAppMetrica("GAME", new List<string> { "start_L_5" });
        Player.RunSeconds(95f);
        var sessionTimeMin = Mathf.Ceil((clock.CurrentSessionTimer - startGameTime) / 60f);
        var period = AnalyticsBaseEventsSender.PeriodDatas1.Find(obj => obj == sessionTimeMin).ToString();
        AnalyticsController.LogEventToAppMetrica("GAME", new List<string> { "Time_to_finish_L_5", period });

        Assert.Equal(2, AppMetrica.ReportedEvents.Count);
        Assert.Equal("GAME", AppMetrica.ReportedEvents[0].Message);
        Assert.Equal(string.Empty, AppMetrica.ReportedEvents[0].Parameters["start_L_5"]);
        Assert.Equal("GAME", LastEvent.Message);
        Assert.Equal("2", LastEvent.Parameters["Time_to_finish_L_5"]);
    }

    [Fact]
    public void CheckConnection_Offline_FailsAndShowsTheLostInternetMessage()
    {
        var connection = StartProject().Resolve<IInternetConnection>();
        Player.InternetReachability = NetworkReachability.NotReachable;
        var results = new List<string>();

        connection.CheckConnection(() => results.Add("success"), () => results.Add("fail"), LostInternetMessage.transition);

        Assert.Equal(new List<string> { "fail" }, results);
        var dialog = Assert.Single(NativeDialogs.Shown);
        Assert.Equal("Attention", dialog.Title);
        Assert.Equal("No internet connection: connect and try again.", dialog.Message);
        Assert.Equal(new[] { "OK" }, dialog.Buttons);
    }

    [Fact]
    public void CheckConnection_OfflineWithKindNone_FailsWithoutAMessage()
    {
        var connection = StartProject().Resolve<IInternetConnection>();
        Player.InternetReachability = NetworkReachability.NotReachable;
        var failed = false;

        connection.CheckConnection(() => { }, () => failed = true);

        Assert.True(failed);
        Assert.Empty(NativeDialogs.Shown);
    }

    [Fact]
    public void AppMetricaService_NestsEarlierItemsAroundTheLastPair()
    {
        var parameters = new List<string> { "a", "b", "key", "value" };

        new AppMetricaService().LogEvent("event", parameters);

        var outer = (Dictionary<string, object>)LastEvent.Parameters["a"];
        var inner = (Dictionary<string, object>)outer["b"];
        Assert.Equal("value", inner["key"]);
        Assert.Equal(new List<string> { "a", "b" }, parameters);
    }

    [Fact]
    public void BaseEventsSender_ReportsTheRateWithItsStars()
    {
        StartProject().Resolve<AnalyticsBaseEventsSender>().ReportRatePopupRated(4);

        Assert.Equal("popup_rate", LastEvent.Message);
        Assert.Equal("4", LastEvent.Parameters["rated"]);
    }

    [Fact]
    public void DebugService_LineCarriesItsTagForTheConsoleFilter()
    {
        var lines = new List<string>();
        var debug = StartProject().Resolve<IDebugService>();
        debug.OnLog += lines.Add;

        debug.Log(DebugServiceTagConsts.INAPP, "Unity IAP started");
        debug.Log("WIN", Color.green);

        Assert.Equal(new List<string> { "[DEBUG_INAPP] Unity IAP started", "<color=#00FF00>WIN</color>" }, lines);
    }

    [Fact]
    public void SessionClock_CountsUnscaledFrameTime_AndKeepsItAfterAShortPause()
    {
        var clock = StartProject().Resolve<AppTimeCounterService>();
        Time.timeScale = 0f;

        Player.RunSeconds(30f);
        Player.Pause(true);
        Player.Pause(false);

        Assert.Equal(30f, clock.CurrentSessionTimer, 2);
        Assert.Equal(30f, clock.LastSessionTimer, 2);
        Assert.Equal(30f, clock.TotalSessionTimer, 2);
    }

    [Fact]
    public void SessionClock_ResetsAfterAPauseLongerThanTwoMinutes()
    {
        var clock = StartProject().Resolve<AppTimeCounterService>();
        var interrupts = new List<float>();
        clock.OnSessionInterrupt += interrupts.Add;
        Player.RunSeconds(90f);

        Player.Pause(true);
        // The clock measures the time away on the wall clock: move its suspend time 121 s back.
        var suspendTime = typeof(AppTimeCounterService).GetField("_appSuspendTime", BindingFlags.NonPublic | BindingFlags.Instance);
        suspendTime.SetValue(clock, DateTime.UtcNow.AddSeconds(-121));
        Player.Pause(false);
        Player.RunSeconds(1f);

        Assert.Equal(1.5f, Assert.Single(interrupts), 3);
        Assert.Equal(1f, clock.CurrentSessionTimer, 2);
        Assert.Equal(91f, clock.TotalSessionTimer, 2);
    }

    [Fact]
    public void PreviousSession_ReportedInWholeMinutesRoundedUp_AndOnlyALongerOneStored()
    {
        PlayerPrefs.SetFloat("Common.PreviousSession", 61f);
        StartProject();
        var timer = new GameObject("Timers").AddComponent<TimerCounterPreviousSession>();

        Player.RunSeconds(30f);
        Player.Pause(true);

        Assert.Equal("time_session", LastEvent.Message);
        Assert.True(LastEvent.Parameters.ContainsKey("2"));
        Assert.Equal(61f, timer.TimeInSecondsPreviousSession);
    }

    [Fact]
    public void TimeToFirstInapp_AddsThisLaunchToTheStoredTotal()
    {
        PlayerPrefs.SetFloat("Common.TimeBeforeFirstInApp", 100f);
        var timer = new GameObject("Timers").AddComponent<TimerCounterToFirstInapp>();

        Player.RunSeconds(30f);
        Player.Pause(true);

        Assert.Equal(130f, timer.TimeInSecondsBeforeInApp, 1);
    }
}
