/*
 * Drives the parental-control gate popup through real taps. The constructor registers a popup
 * prefab with a question label and six buttons placed 100 units apart. It installs pass and fail
 * callbacks that count into instance fields. Question reads the label and maps each name back to a
 * button index, and Press taps those indexes in order. The tests then check when the popup closes
 * and which callback runs. Dispose clears the static callbacks so a later test never calls into a
 * finished instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ParentalControlTests : IDisposable
{
    // The English texts of Popup.ParentalControl.<index>, index by index.
    private static readonly List<string> Names = new List<string> { "zero", "one", "two", "three", "four", "five" };

    /// <summary>
    /// Counters bumped by the callbacks given to PopupParentalControl.SetAction; each test asserts
    /// on them to tell how many times pass or fail ran.
    /// </summary>
    private int _passed;
    private int _failed;

    public ParentalControlTests()
    {
        Scenes.Start();
        // The gate popup: its question label and a row of buttons, the first at x 0.
        Scenes.Popup<PopupParentalControl>(PopupId.ParentControl, (popup, window) =>
        {
            GameContent.Set(popup, "_questionLabel", GameContent.Child(window, "Question").AddComponent<TextMeshPro>());
            // Builds one button per name, so button index i is the one whose English name is
            // Names[i].
            GameContent.Set(popup, "_buttons", Names.Select((name, index) => Button(window, index)).ToList());
        });
        PopupParentalControl.SetAction(() => _passed++, () => _failed++);
    }

    public void Dispose()
    {
        // Exceptions are collected first and asserted last, so the static callbacks are always
        // reset even when Stop reports errors.
        var exceptions = Scenes.Stop();
        PopupParentalControl.SetAction(null);
        Assert.Empty(exceptions);
    }

    private static Vector2 ButtonPoint(int index)
    {
        // Places buttons 100 units apart on x, e.g. index 3 at (300, 0), far enough that the
        // default colliders cannot overlap.
        return new Vector2(index * 100, 0);
    }

    // A bare tk2d button at its point: the popup itself listens to its clicks.
    private static tk2dUIItem Button(Transform window, int index)
    {
        GameObject button = GameContent.Child(window, "Button" + index);
        button.transform.position = ButtonPoint(index);
        button.AddComponent<BoxCollider>();
        return button.AddComponent<tk2dUIItem>();
    }

    private static void Show()
    {
        Scenes.PopupManager.ShowPopup(PopupId.ParentControl);
        // Runs half a second so the popup is fully shown and accepts taps before the label is
        // read.
        Player.RunSeconds(0.5f);
    }

    // The buttons that the label names, in its order.
    private static List<int> Question()
    {
        // Splits a label such as "two, zero, five" on ", " into [2, 0, 5]; a name missing from
        // Names becomes -1.
        return UnityEngine.Object.FindObjectOfType<PopupParentalControl>().GetComponentInChildren<TextMeshPro>().text
            .Split(", ").Select(name => Names.IndexOf(name)).ToList();
    }

    private static void Press(IEnumerable<int> buttons)
    {
        foreach (int button in buttons)
        {
            Player.Tap(ButtonPoint(button));
        }
        Player.RunSeconds(0.5f);
    }

    [Fact]
    public void PressingTheThreeNamedButtonsInOrder_ClosesThePopup_DropsTheWaitingOnes_AndRunsThePassedCallbackOnce()
    {
        Show();
        // A second request while the first gate is open waits behind it, and the later assert that
        // nothing is open shows that it was dropped once the gate passed.
        Scenes.PopupManager.ShowPopup(PopupId.ParentControl);
        List<int> question = Question();
        // Counting distinct indexes that are zero or above requires three different names that all
        // match a button.
        Assert.Equal(3, question.Distinct().Count(button => button >= 0));

        Press(question);

        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal(1, _passed);
        Assert.Equal(0, _failed);
    }

    [Fact]
    public void AWrongOrder_DrawsANewQuestion_AndKeepsThePopupOpen()
    {
        // Seeds Unity's random generator so the first question and the one drawn after a wrong
        // answer are reproducible, which makes the NotEqual check stable.
        UnityEngine.Random.InitState(1);
        Show();
        List<int> question = Question();

        // Reversing three distinct indexes always changes the order, so this is always a wrong
        // answer.
        Press(Enumerable.Reverse(question));

        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.NotEqual(question, Question());
        Assert.Equal(0, _passed + _failed);
        Press(Question());
        Assert.Equal(1, _passed);
    }

    [Fact]
    public void ClosingWithoutTheAnswer_RunsTheFailedCallbackOnce()
    {
        Show();
        // Two separate show-and-close rounds give a single failed call, so the test expects the
        // fail callback to fire only once.
        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(0.5f);
        Show();
        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(0.5f);

        Assert.Equal(1, _failed);
        Assert.Equal(0, _passed);
    }

    [Fact]
    public void WithoutParentalControl_RunsTheTransitionAtOnce_AsAPassedCheck()
    {
        var parentalControl = Scenes.Container.Resolve<IParentalControl>();
        var results = new List<bool>();
        parentalControl.OnParentalControlResult += results.Add;

        // With no parental control set up, ControlTransition runs the pass action at once, raises
        // OnParentalControlResult with true, and leaves the question empty.
        parentalControl.ControlTransition(() => _passed++, () => _failed++);

        Assert.Equal(1, _passed);
        Assert.Equal(0, _failed);
        Assert.Equal(new[] { true }, results);
        Assert.Empty(parentalControl.Question);
    }
}
