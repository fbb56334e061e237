/*
 * Drives the rate popup and the menu's rate and feedback buttons through a scripted player and
 * checks what each path opens, reports or leaves enabled. The constructor registers the rate
 * popup's prefab builder and a main menu holding the two buttons before any test loads a scene.
 * Each test then starts the game, shows the popup when it needs it, taps fixed screen points and
 * advances simulated time. Afterwards it reads the opened URLs, native dialogs, popup state and
 * controller flags resolved from the scene container. Dispose stops the scenes, and the collection
 * that Stop returns must be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.ContentService;
using Feedback;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class RateTests : IDisposable
{
    /// <summary>
    /// Every path that sends a player to the store is expected to open exactly this URL.
    /// </summary>
    private const string VotingUrl = ServicesIds.VotingURL;
    /// <summary>
    /// These fixed tap targets are where the builders below place each control, so a tap at a point
    /// reaches the control placed there.
    /// </summary>
    private static readonly Vector2 InputPoint = new Vector2(0, -100);
    private static readonly Vector2 SendPoint = new Vector2(0, -200);
    private static readonly Vector2 ClosePoint = new Vector2(300, 200);
    private static readonly Vector2 RateButtonPoint = new Vector2(-300, -300);
    private static readonly Vector2 FeedbackButtonPoint = new Vector2(300, -300);

    /// <summary>
    /// Set only by ShowPopup, so helpers that read popup parts need ShowPopup to have run first.
    /// </summary>
    private PopupVoting _popup;

    private static DiContainer Container => Scenes.Container;

    public RateTests()
    {
        Scenes.Start();
        // The builder has to be registered before any scene loads, because the popup is
        // instantiated from it when it is shown.
        Scenes.Popup<PopupVoting>(PopupId.Rate, BuildPopup);
        GameContent.Scene(LevelId.MainMenu, () =>
        {
            GameContent.Button<RateButton>(RateButtonPoint);
            GameContent.Button<FeedbackButon>(FeedbackButtonPoint);
        });
    }

    public void Dispose()
    {
        // Checked after every test, so anything left in that collection fails the test even when
        // its own assertions passed.
        Assert.Empty(Scenes.Stop());
    }

    /// <summary>
    /// The stars sit 100 units apart on y = 0: star 1 at x = -200, star 4 at (100, 0), star 5 at x
    /// = 200.
    /// </summary>
    private static Vector2 StarPoint(int stars) => new Vector2(-300 + stars * 100, 0);

    // The popup's prefab: title, five stars with their filled sprites, the text box, the two send
    // buttons and a close button.
    private static void BuildPopup(PopupVoting popup, Transform window)
    {
        GameContent.Set(popup, "title", GameContent.Child(window, "Title").transform);
        var stars = new List<tk2dUIItem>();
        var filledStars = new List<GameObject>();
        for (int i = 1; i <= 5; i++)
        {
            var star = GameContent.Child(window, "Star" + i);
            star.transform.position = StarPoint(i);
            star.AddComponent<BoxCollider>();
            stars.Add(star.AddComponent<tk2dUIItem>());
            filledStars.Add(GameContent.Child(window, "FilledStar" + i));
        }
        GameContent.Set(popup, "stars", stars);
        GameContent.Set(popup, "filledStars", filledStars);

        var input = GameContent.Button<TextMeshProInput>(InputPoint, window);
        GameContent.Set(input, "_inputField", input.gameObject.AddComponent<TextMeshPro>());
        GameContent.Set(popup, "input", input);
        GameContent.Set(popup, "sendButtonDisabled", GameContent.Child(window, "SendButtonDisabled").transform);
        var sendButton = GameContent.Button<tk2dUIItem>(SendPoint, window);
        GameContent.Message(sendButton, popup, "SendButtonPressed");
        GameContent.Set(popup, "sendButton", sendButton.transform);
        GameContent.Button<PopupCloseButton>(ClosePoint, window);
    }

    // The project context starts here, with the build type of the moment, then the menu loads.
    private static void StartGame()
    {
        Scenes.Load(LevelId.MainMenu);
    }

    /// <summary>
    /// Half a second is given for the popup to be instantiated before FindObjectOfType is used to
    /// fetch it.
    /// </summary>
    private void ShowPopup()
    {
        Scenes.PopupManager.ShowPopup(PopupId.Rate);
        Player.RunSeconds(0.5f);
        _popup = UnityEngine.Object.FindObjectOfType<PopupVoting>();
    }

    /// <summary>
    /// Casts the named popup field to Component to reach its GameObject, so it only works for
    /// fields holding components.
    /// </summary>
    private GameObject PopupPart(string field) => ((Component)GameContent.Get(_popup, field)).gameObject;

    [Fact]
    public void Checker_AsksForTheRatePopupAtCompletedCycles2And4_OnceEach()
    {
        StartGame();
        var checker = Container.Resolve<IFeedbackRequestChecker>();
        Assert.Same(checker, Container.Resolve<LocalFeedbackRequestChecker>());
        var asked = new List<int>();
        // Cycles 0 through 6 are fed in order, and each cycle where the checker answers true is
        // recorded; only 2 and 4 may answer true.
        for (int cycle = 0; cycle <= 6; cycle++)
        {
            GameController.CompletedGameCycles.Value = cycle;
            if (checker.CheckFeedbackRequest())
            {
                asked.Add(cycle);
            }
        }
        Assert.Equal(new[] { 2, 4 }, asked);

        // The popup shown at cycle 2 marks that cycle only.
        GameController.CompletedGameCycles.Value = 2;
        // Showing the popup at cycle 2 must turn off the request for that cycle while the request
        // at cycle 4 stays due.
        ShowPopup();
        Assert.False(checker.CheckFeedbackRequest());
        GameController.CompletedGameCycles.Value = 4;
        Assert.True(checker.CheckFeedbackRequest());
    }

    [Fact]
    public void FourStars_OpenTheStorePage_CloseThePopup_AndTurnVotingOff()
    {
        StartGame();
        GameController.CompletedGameCycles.Value = 2;
        ShowPopup();

        Player.Tap(StarPoint(4));
        Player.RunSeconds(1f);

        Assert.Equal(new[] { VotingUrl }, Player.OpenedUrls);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Empty(NativeDialogs.Shown);
        Assert.False(Container.Resolve<RateController>().IsVotingAvailibale.Value);
        Assert.False(Container.Resolve<IFeedbackRequestChecker>().CheckFeedbackRequest());
        // Each reported event carries a single parameter key; the first must be the show and the
        // second the rating, whose value is the star count as a string.
        Assert.Equal(new[] { "show", "rated" }, AppMetrica.ReportedEvents.Select(report => report.Parameters.Keys.Single()));
        Assert.Equal("4", AppMetrica.ReportedEvents[1].Parameters["rated"]);
    }

    [Fact]
    public void ThreeStars_ShowTheTextBox_AndSendMailsTheTypedTextToSupport()
    {
        StartGame();
        ShowPopup();

        Player.Tap(StarPoint(3));
        Player.RunSeconds(1.5f);
        // After three stars only index 2 of the filled sprites is active, not the first three.
        Assert.Equal(new[] { false, false, true, false, false }, ((List<GameObject>)GameContent.Get(_popup, "filledStars")).Select(star => star.activeSelf));
        Assert.True(PopupPart("sendButtonDisabled").activeSelf);
        Assert.False(PopupPart("sendButton").activeSelf);
        Assert.Equal(Vector3.one, PopupPart("input").transform.localScale);
        // The text box grows to full scale and star 5 shrinks to zero, which frees the send
        // button's area.
        Assert.Equal(Vector3.zero, ((List<tk2dUIItem>)GameContent.Get(_popup, "stars"))[4].transform.localScale);

        Player.Tap(InputPoint);
        Player.TypeText("Too few cats & dogs");
        Player.RunFrames(2);
        Assert.Equal("Too few cats & dogs", PopupPart("input").GetComponent<TextMeshPro>().text);
        // Once text is typed, the disabled send button gives way to the live one.
        Assert.False(PopupPart("sendButtonDisabled").activeSelf);
        Assert.True(PopupPart("sendButton").activeSelf);

        Player.Tap(SendPoint);
        Player.RunSeconds(1f);

        string mail = Player.OpenedUrls.Single();
        // The typed text is percent-encoded into the mail body, so the ampersand must arrive
        // escaped and not break the query.
        Assert.StartsWith("mailto:support@studio.example?subject=Picnic%201.0%3A%20rate%20feedback&body=Too%20few%20cats%20%26%20dogs%0A%0AVersion%3A%201.0", mail);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Empty(NativeDialogs.Shown);
        Assert.False(Container.Resolve<RateController>().IsVotingAvailibale.Value);
        Assert.True(Container.Resolve<FeedbackController>().FeedbackRequestSuccess);
    }

    [Fact]
    public void ClosingWithoutAVote_AsksFirst_NoAndDismissKeepThePopup_YesClosesIt()
    {
        StartGame();
        ShowPopup();

        // A NO and a dismissed dialog must both keep the popup open, and input on the popup camera
        // is blocked only while the dialog is up.
        foreach (var answer in new[] { MNDialogResult.NO, MNDialogResult.CLOSED })
        {
            Player.Tap(ClosePoint);
            Player.RunSeconds(1f);
            NativeDialog dialog = NativeDialogs.Open;
            Assert.Equal("Attention", dialog.Title);
            Assert.Equal("Close without rating the game?", dialog.Message);
            Assert.Equal(new[] { "Yes", "No" }, dialog.Buttons);
            Assert.False(Scenes.PopupManager.PopupCamera.InputEnabled);

            NativeDialogs.Press(answer);

            Assert.True(Scenes.PopupManager.PopupCamera.InputEnabled);
            Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
        }

        Player.Tap(ClosePoint);
        Player.RunFrames(1);
        NativeDialogs.Press(MNDialogResult.YES);
        Player.RunSeconds(1f);

        // Two refusals plus the final YES give three dialogs in total; closing without a vote
        // leaves voting available.
        Assert.Equal(3, NativeDialogs.Shown.Count);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Empty(Player.OpenedUrls);
        Assert.True(Container.Resolve<RateController>().IsVotingAvailibale.Value);
    }

    [Fact]
    public void Offline_TheRateAndFeedbackButtonsAndAHighVote_ShowTheLostInternetMessageInstead()
    {
        Player.InternetReachability = NetworkReachability.NotReachable;
        StartGame();

        // Each button raises the offline dialog and gets confirmed; the third dialog, raised by
        // the five-star vote, is left open on purpose.
        Player.Tap(RateButtonPoint);
        Player.RunFrames(1);
        NativeDialogs.Press(MNDialogResult.YES);
        Player.Tap(FeedbackButtonPoint);
        Player.RunFrames(1);
        NativeDialogs.Press(MNDialogResult.YES);
        ShowPopup();
        Player.Tap(StarPoint(5));
        Player.RunSeconds(1f);

        Assert.Equal(3, NativeDialogs.Shown.Count);
        Assert.All(NativeDialogs.Shown, dialog => Assert.Equal("No internet connection: connect and try again.", dialog.Message));
        Assert.NotNull(NativeDialogs.Open);
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Empty(Player.OpenedUrls);
        Assert.True(Container.Resolve<RateController>().IsVotingAvailibale.Value);
        Assert.False(Container.Resolve<FeedbackController>().FeedbackRequestSuccess);
    }

    [Fact]
    public void Online_TheRateButtonOpensTheStorePage_AndTheFeedbackButtonAMailToSupport()
    {
        StartGame();
        Player.Tap(RateButtonPoint);
        Player.RunFrames(1);
        Player.Tap(FeedbackButtonPoint);
        Player.RunFrames(1);

        Assert.Equal(VotingUrl, Player.OpenedUrls[0]);
        Assert.StartsWith("mailto:support@weltano.example?subject=Picnic%201.0&body=%0A%0AVersion%3A%201.0", Player.OpenedUrls[1]);
    }

    [Fact]
    public void InAPremiumBuild_AHighVoteOpensTheStorePage_AndThePopupStays()
    {
        // This static build type is set before StartGame so that the project context reads it at
        // start.
        ContentServiceInstaller.BuildType = BuildType.Premium;
        StartGame();
        ShowPopup();

        Player.Tap(StarPoint(5));
        Player.RunSeconds(1f);

        // In this build the store page still opens, but unlike the four-star path the popup is not
        // closed.
        Assert.Equal(new[] { VotingUrl }, Player.OpenedUrls);
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
    }
}
