using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Localization;
using PushNotifications;
using UnityEngine;
using Xunit;
using Zenject;

public class PushTests : IDisposable
{
    private const string AppName = "Cats Picnic";
    private const string CooldownText = "All the cats are rested and ready to play!";
    private static readonly string[] ReminderTexts = { "The cats are waiting for you at the picnic!", "Come back and play with the cats!" };

    // GlobalInstaller's push and localization lines.
    private class PushTestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Installer<LocalPushNotificationInstaller<CatsPushController, LocalPushRequestChecker>>.Install(Container);
            Installer<GlobalPushNotificationInstaller>.Install(Container);
            Installer<LocalizationInstaller<GoogleSheetsLocalizationController>>.Install(Container);
        }
    }

    public PushTests()
    {
        Player.Reset();
        NotificationManager.Scheduled.Clear();
        // Two characters; neither has had a picnic, so neither is on cooldown.
        CharacterConfig.Config = new List<CharacterConfig>
        {
            new CharacterConfig(CharacterID.Shurup, true, false, false),
            new CharacterConfig(CharacterID.Sazhik, false, true, false)
        };
    }

    public void Dispose()
    {
        Player.Reset();
        NotificationManager.Scheduled.Clear();
        Player.Platform = RuntimePlatform.Android;
    }

    private static DiContainer StartProject()
    {
        Player.Prefab("ProjectContext", project =>
        {
            project.AddComponent<ProjectContext>();
            project.AddComponent<PushTestInstaller>();
        });
        return ProjectContext.Instance.Container;
    }

    // The time CharacterConfig keeps for a character's last picnic.
    private static void SetLastPicnic(CharacterID character, DateTime time)
    {
        new SerializedPrefsTime(string.Format("Guests.{0}.LastPicnicVisitTime", character).EncryptToBase64(), new DateTime()).Value = time;
    }

    private static void AssertReminders(IEnumerable<ScheduledNotification> pushes, DateTime confirmTime)
    {
        Assert.Equal(new[] { 1, 3, 7 }, pushes.Select(push => (int)Math.Round((push.FireTime - confirmTime).TotalDays)));
        Assert.All(pushes, push =>
        {
            Assert.Equal(AppName, push.Title);
            Assert.Contains(push.Message, ReminderTexts);
            Assert.Equal(NotificationIcon.Alert, push.SmallIcon);
        });
    }

    [Fact]
    public void Confirm_WithACharacterOnCooldown_SchedulesTheCooldownPushAtTheLatestEnd_ThenTheReminders()
    {
        DateTime now = DateTime.Now;
        SetLastPicnic(CharacterID.Shurup, now.AddMinutes(-10));
        SetLastPicnic(CharacterID.Sazhik, now.AddMinutes(-5));

        StartProject().Resolve<PushController>().PushRequestConfirm();

        ScheduledNotification cooldownPush = NotificationManager.Scheduled[0];
        Assert.Equal(AppName, cooldownPush.Title);
        Assert.Equal(CooldownText, cooldownPush.Message);
        // Sazhik's picnic five minutes ago ends its 25 minute cooldown last.
        Assert.Equal(now.AddMinutes(20), cooldownPush.FireTime, TimeSpan.FromSeconds(1));
        AssertReminders(NotificationManager.Scheduled.Skip(1), now);
    }

    [Fact]
    public void Confirm_WithNoCooldown_SchedulesOnlyTheReminders()
    {
        DateTime now = DateTime.Now;
        SetLastPicnic(CharacterID.Shurup, now.AddMinutes(-30));

        StartProject().Resolve<PushController>().PushRequestConfirm();

        AssertReminders(NotificationManager.Scheduled, now);
    }

    [Fact]
    public void ConfirmTwice_ReplacesThePushesOfTheFirstConfirm()
    {
        PushController pushController = StartProject().Resolve<PushController>();

        pushController.PushRequestConfirm();
        pushController.PushRequestConfirm();

        Assert.Equal(3, NotificationManager.Scheduled.Count);
    }

    [Fact]
    public void AndroidService_SkipsAFireTimeThatIsNotInTheFuture()
    {
        IPushService pushService = StartProject().Resolve<IPushService>();

        pushService.CreateLocalPush(AppName, CooldownText, DateTime.Now.AddSeconds(-1));

        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void OnIPhone_TheIOSServiceIsBound_AndConfirmSchedulesNothing()
    {
        Player.Platform = RuntimePlatform.IPhonePlayer;
        DiContainer container = StartProject();

        container.Resolve<PushController>().PushRequestConfirm();

        Assert.IsType<Com.Services.PushNotifications.Custom.iOSPushService>(container.Resolve<IPushService>());
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void Checker_IsBoundAsItself_AndNeverAsksForThePopup_EvenOnACycleNotYetShown()
    {
        DiContainer container = StartProject();
        var checker = container.Resolve<LocalPushRequestChecker>();

        Assert.Same(checker, container.Resolve<IPushRequestChecker>());
        for (int cycle = 0; cycle <= 6; cycle++)
        {
            GameController.CompletedGameCycles.Value = cycle;
            Assert.False(checker.CheckPushRequest());
        }
    }

    [Fact]
    public void Checker_SetShowed_MarksTheCycleCountedAtCallTime()
    {
        GameController.CompletedGameCycles.Value = 2;

        StartProject().Resolve<LocalPushRequestChecker>().SetShowed();

        Assert.True(new SerializedPrefsBool("PUSH_REQUESTSHOWED_ON_CYCLE_2", false).Value);
        Assert.False(new SerializedPrefsBool("PUSH_REQUESTSHOWED_ON_CYCLE_3", false).Value);
    }
}
