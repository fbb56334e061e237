/*
 * Tests push-notification scheduling and the push request popup through the project container.
 * ShowPushRequest registers a popup with yes and no buttons that report their answer, then shows
 * it. SetLastPicnic writes the last picnic time that CharacterConfig reads, which sets up
 * cooldowns before the start. AssertReminders checks the three reminders that every Android
 * confirm schedules. The tests cover the popup's voice, cycle marking, answers and destroy action,
 * cooldown timing, replacing earlier pushes, past fire times, the iOS binding and the checker that
 * never asks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using PushNotifications;
using UnityEngine;
using Xunit;
using Zenject;

public class PushTests : IDisposable
{
    private const string AppName = "Picnic";
    private const string CooldownText = "All the cats are rested and ready to play!";
    /// <summary>
    /// Each reminder's message must be one of these texts, so the test accepts either without
    /// depending on which one is picked.
    /// </summary>
    private static readonly string[] ReminderTexts = { "The cats are waiting for you at the picnic!", "Come back and play with the cats!" };

    private static readonly Vector2 YesPoint = new Vector2(-100, -100);
    private static readonly Vector2 NoPoint = new Vector2(100, -100);

    public PushTests()
    {
        Scenes.Start();
    }

    public void Dispose()
    {
        Assert.Empty(Scenes.Stop());
    }

    /// <summary>
    /// Scenes.Start already ran in the constructor, so this only returns the container; tests
    /// change statics such as the platform or cycle count before calling it.
    /// </summary>
    private static DiContainer StartProject() => Scenes.Container;

    // The push request popup: a yes button and a no (close) button, each reporting its answer.
    private static void ShowPushRequest()
    {
        Scenes.Popup<PopupPushRequest>(PopupId.PushRequest, (popup, window) =>
        {
            var yesButton = GameContent.Button<PopupPushRequestYesButton>(YesPoint, window);
            // Yes reports true and no reports false; the reported event's answer parameter is
            // checked as "yes" or "no".
            GameContent.Set(yesButton.gameObject.AddComponent<PopupReportPush>(), "_state", true);
            var noButton = GameContent.Button<PopupCloseButton>(NoPoint, window);
            GameContent.Set(noButton.gameObject.AddComponent<PopupReportPush>(), "_state", false);
            // The no button also sends NoButtonPressed to the popup, which runs its destroy
            // action.
            GameContent.Message(noButton, popup, "NoButtonPressed");
        });
        Scenes.PopupManager.ShowPopup(PopupId.PushRequest);
        Player.RunSeconds(0.5f);
    }

    internal static string[] AudibleClips()
    {
        // Names of the clips playing on the SoundManager's audio sources at this moment; empty
        // when nothing plays.
        return Scenes.Container.Resolve<SoundManager>().GetComponents<AudioSource>()
            .Where(source => source.isPlaying)
            .Select(source => source.clip.name)
            .ToArray();
    }

    // The time CharacterConfig keeps for a character's last picnic.
    private static void SetLastPicnic(CharacterID character, DateTime time)
    {
        // Writes through SerializedPrefsTime under the same encrypted key that CharacterConfig
        // uses, with the default DateTime as the fallback.
        new SerializedPrefsTime(string.Format("Guests.{0}.LastPicnicVisitTime", character).EncryptToBase64(), new DateTime()).Value = time;
    }

    private static void AssertReminders(IEnumerable<ScheduledNotification> pushes, DateTime confirmTime)
    {
        // Reminders fire 1, 3 and 7 days after the confirm; rounding to whole days absorbs the
        // seconds between the captured now and scheduling.
        Assert.Equal(new[] { 1, 3, 7 }, pushes.Select(push => (int)Math.Round((push.FireTime - confirmTime).TotalDays)));
        Assert.All(pushes, push =>
        {
            Assert.Equal(AppName, push.Title);
            Assert.Contains(push.Message, ReminderTexts);
            Assert.Equal(NotificationIcon.Alert, push.SmallIcon);
        });
    }

    [Fact]
    public void PushRequestPopup_PlaysItsVoice_MarksTheCycle_AndItsYesButtonSchedulesThePushes()
    {
        // Two completed cycles before the start make the popup mark cycle 2 as shown and leave
        // cycle 3 unmarked.
        GameController.CompletedGameCycles.Value = 2;
        DateTime now = DateTime.Now;
        StartProject();

        ShowPushRequest();

        Assert.Equal(new[] { "v_d_popupPush" }, AudibleClips());
        Assert.True(new SerializedPrefsBool("PUSH_REQUESTSHOWED_ON_CYCLE_2", false).Value);
        Assert.False(new SerializedPrefsBool("PUSH_REQUESTSHOWED_ON_CYCLE_3", false).Value);

        Player.Tap(YesPoint);
        Player.RunSeconds(0.5f);

        AssertReminders(NotificationManager.Scheduled, now);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        // Closing the popup stops its voice clip.
        Assert.Empty(AudibleClips());
        Assert.Equal("yes", AppMetrica.ReportedEvents.Single().Parameters["answer"]);
    }

    [Fact]
    public void PushRequestPopup_NoButton_ReportsNo_SchedulesNothing_AndRunsTheDestroyActionOnce()
    {
        int destroyActionRuns = 0;
        // Set before the popup is shown, so the no button's close runs this counter.
        PopupPushRequest.SetDestroyAction(() => destroyActionRuns++);
        StartProject();
        ShowPushRequest();

        Player.Tap(NoPoint);
        Player.RunSeconds(0.5f);

        Assert.Empty(NotificationManager.Scheduled);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal("no", AppMetrica.ReportedEvents.Single().Parameters["answer"]);
        Assert.Equal(1, destroyActionRuns);
        // A second show and close leaves the count at 1, so the destroy action runs only once.
        ShowPushRequest();
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(0.5f);
        Assert.Equal(1, destroyActionRuns);
    }

    [Fact]
    public void Confirm_WithACharacterOnCooldown_SchedulesTheCooldownPushAtTheLatestEnd_ThenTheReminders()
    {
        DateTime now = DateTime.Now;
        // Shurup's picnic ten minutes ago ends its 25 minute cooldown at +15, earlier than
        // Sazhik's +20, so only the later end is scheduled.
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
        // Thirty minutes ago is past the 25 minute cooldown, so no cooldown push comes first.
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

        // No character is on cooldown here, so one confirm gives three reminders; the count stays
        // at 3 because the second confirm replaces them.
        Assert.Equal(3, NotificationManager.Scheduled.Count);
    }

    [Fact]
    public void AndroidService_SkipsAFireTimeThatIsNotInTheFuture()
    {
        IPushService pushService = StartProject().Resolve<IPushService>();

        // A fire time one second in the past is skipped.
        pushService.CreateLocalPush(AppName, CooldownText, DateTime.Now.AddSeconds(-1));

        Assert.Empty(NotificationManager.Scheduled);
    }

    [Fact]
    public void OnIPhone_TheIOSServiceIsBound_AndConfirmSchedulesNothing()
    {
        // Set before the project starts so the container binds the iOS push service; its confirm
        // leaves the Android NotificationManager empty.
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
        // Every cycle from 0 to 6 is tried, including cycles whose popup was never marked, and the
        // checker answers false for each.
        for (int cycle = 0; cycle <= 6; cycle++)
        {
            GameController.CompletedGameCycles.Value = cycle;
            Assert.False(checker.CheckPushRequest());
        }
    }
}
