using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Games;
using UnityEngine;
using Xunit;

public class RoadTests : IDisposable
{
    private static readonly Vector2 FatherPoint = new Vector2(0f, -30f);
    private static readonly Vector2 ClosePoint = new Vector2(30f, 30f);

    public RoadTests()
    {
        Scenes.Start();
    }

    public void Dispose()
    {
        var exceptions = Scenes.Stop();
        GameController.BasementGameComplete = false;
        GameController.UnlockNewProduct = false;
        Assert.Empty(exceptions);
    }

    [Fact]
    public void ASecondTyreRoundAfterATapDuringTheLastPumpOfTheFirstCountsFromItsOwnTaps()
    {
        RoadPapaAnimationController father = null;
        GameContent.Scene(LevelId.GameRoad, () => father = GameContent.Fill(GameContent.Button<RoadPapaAnimationController>(FatherPoint)));
        Scenes.Load(LevelId.GameRoad);
        var counter = (TMPro.TextMeshPro)GameContent.Get(father, "_pimpCounterVisualizer");
        var fixes = 0;
        father.OnTireFix += () => fixes++;
        father.MoveFatherOutOfCar();
        Player.RunSeconds(1f);
        for (var tap = 0; tap < 5; tap++)
        {
            Player.Tap(FatherPoint);
            if (tap == 4)
            {
                // A tap during the fifth pump: the tyre is done, it counts for nothing.
                Player.Tap(FatherPoint);
            }
            Message(father, "AnimationComplete");
        }
        Message(father, "AnimationComplete");
        Player.RunSeconds(1f);
        Assert.Equal(1, fixes);

        // The next flat tyre: one tap makes one pump, whose end neither ends the round nor pumps again.
        father.MoveFatherOutOfCar();
        Player.RunSeconds(1f);
        Player.Tap(FatherPoint);
        Message(father, "AnimationComplete");
        Player.RunSeconds(1f);
        Assert.Equal("4", counter.text);
        Assert.Equal(1, fixes);
        Assert.True(father.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void BackFromTheBasementTheLandingGreetsOnceThoughAPopupClosesAfter()
    {
        // Back from the basement with a product to unlock and no rate or push request due.
        GameController.BasementGameComplete = true;
        GameController.UnlockNewProduct = true;
        GameController.ProductsFromBasement.Clear();
        ProductConfig.Config.FindAll(product => product.Product != ProductId.banana).ForEach(product => product.IsUnlocked = true);
        var banana = Player.Prefab(null, root =>
        {
            root.AddComponent<BoxCollider>();
            root.AddComponent<tk2dUIItem>();
            GameContent.Fill(root.AddComponent<GameProduct>(), null, "_productID", ProductId.banana);
        }).GetComponent<GameProduct>();
        Scenes.Popup<PopupUnlockProduct>(PopupId.UnlockProduct, (popup, window) =>
        {
            GameContent.Fill(popup, null, "products", new List<GameProduct> { banana });
            GameContent.Fill(GameContent.Button<PopupUnlockProductCloseButton>(ClosePoint, window), null, "_popupUnlockProduct", popup);
        });
        RoadPicnicTests.BuildRoad();
        Scenes.Load(LevelId.GameRoad);
        var voices = Voices(60);
        Player.Tap(ClosePoint);
        voices.AddRange(Voices(180));

        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal(new[] { "v_d_tutor_chooseCharacter" }, voices.Where(voice => voice.StartsWith("v_d_")).Distinct());
    }

    /// <summary>The clips heard over the next frames.</summary>
    private static List<string> Voices(int frames)
    {
        var clips = new List<string>();
        for (var frame = 0; frame < frames; frame++)
        {
            Player.RunFrames(1);
            clips.AddRange(Scenes.Container.Resolve<SoundManager>().GetComponents<AudioSource>()
                .Where(source => source.isPlaying).Select(source => source.clip.name));
        }
        return clips;
    }

    /// <summary>Calls a method that the scene's content calls by name (an animation clip's event).</summary>
    private static void Message(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }
}
