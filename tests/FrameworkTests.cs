using System;
using System.Reflection;
using System.Text;
using Games;
using Games.Brushwood;
using Games.Fishing;
using UnityEngine;
using Xunit;

public class FrameworkTests : IDisposable
{
    public FrameworkTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }

        throw new MissingFieldException(target.GetType().Name, name);
    }

    private static void MainCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
    }

    // An object that takes the pointer as a scene holds it: a box collider and a tk2dUIItem.
    private static GameObject Touchable(string name, Vector3 position)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        gameObject.AddComponent<BoxCollider>();
        gameObject.AddComponent<tk2dUIItem>();
        return gameObject;
    }

    private static void Drag(Vector2 from, Vector2 to)
    {
        Player.Press(from);
        Player.RunFrames(1);
        Player.Move((from + to) / 2f);
        Player.RunFrames(1);
        Player.Move(to);
        Player.RunFrames(1);
        Player.Release(to);
        Player.RunFrames(1);
    }

    [Fact]
    public void ATapOnAButtonRunsItsAction()
    {
        Touchable("End", Vector3.zero).AddComponent<EndButton>();

        Player.Tap(Vector2.zero);

        Assert.Equal(1, PlayerPrefs.GetInt("IsEnd"));
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADisabledButtonTakesNoTap()
    {
        var button = Touchable("End", Vector3.zero).AddComponent<EndButton>();
        button.enabled = false;

        Player.Tap(Vector2.zero);

        Assert.Equal(0, PlayerPrefs.GetInt("IsEnd"));
    }

    [Fact]
    public void ADropOnAnAcceptingTargetLeavesTheItemThere()
    {
        MainCamera();
        var hand = new GameObject("Hand");
        hand.transform.position = new Vector3(5f, 0f, 0f);
        hand.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        hand.AddComponent<BrushwoodCharacterHand>();
        var stick = Touchable("Stick", Vector3.zero).AddComponent<GameDragAndClickItem<int, BrushwoodCharacterHand>>();

        Drag(Vector2.zero, new Vector2(5f, 0f));
        Player.RunSeconds(1f);

        Assert.Equal(new Vector3(5f, 0f, 0f), stick.transform.position);
        Assert.False(stick.DragInProgress);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADropThatMissesGoesBackToTheOrigin()
    {
        MainCamera();
        var stick = Touchable("Stick", Vector3.zero).AddComponent<GameDragAndClickItem<int, BrushwoodCharacterHand>>();

        Drag(Vector2.zero, new Vector2(0f, 5f));
        Assert.Equal(5f, stick.transform.position.y, 3);
        Player.RunSeconds(1f);

        Assert.Equal(Vector3.zero, stick.transform.position);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void APooledObjectComesBackInactiveAndIsReused()
    {
        var parent = new GameObject("Water").transform;
        var sample = new GameObject("Fish");
        SetField(sample.AddComponent<FishController>(), "collider", sample.AddComponent<BoxCollider>());
        var pool = new GenericPool<BaseObjectInWater>(null, sample, 1, parent);

        BaseObjectInWater fish = pool.GetObjectFromPool();
        fish.Pool = pool;
        fish.Catch(new GameObject("Hook").transform);
        fish.Release();

        Assert.False(fish.gameObject.activeSelf);
        Assert.Same(parent, fish.transform.parent);
        Assert.Same(fish, pool.GetObjectFromPool());
        Assert.True(fish.gameObject.activeSelf);
        // Catch turned the collider off; coming out of the pool turns it on again.
        Assert.True(fish.Collider.enabled);
        Assert.IsType<FishController>(pool.GetOrigin());
        Assert.NotSame(fish, pool.GetObjectFromPool());
    }

    [Fact]
    public void APrefsValueSurvivesARestart()
    {
        new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();
        Player.RunSeconds(2f);
        Player.Pause(true);

        Player.Reset(false);
        var timer = new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();

        Assert.InRange(timer.TimeInSecondsBeforeInApp, 1.9f, 2.1f);
    }

    [Fact]
    public void EncryptToBase64GivesTheSameKeyEveryTime()
    {
        string key = "Gameplay.CountPlayedCycles".EncryptToBase64();

        Assert.Equal(key, StringExtensions.EncryptToBase64("Gameplay.CountPlayedCycles"));
        Assert.Equal("Gameplay.CountPlayedCycles", Encoding.UTF8.GetString(Convert.FromBase64String(key)));
        Assert.NotEqual(key, "Gameplay.CountPlayedBerriesCycles".EncryptToBase64());
    }
}
