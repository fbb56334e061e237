/*
 * Checks that picnic characters return to their rest pose when fed in the middle of their idle
 * motion. BuildPicnic registers a Picnic scene with six characters in a row, a basket, a cloth
 * pivot under each character, and one tomato prefab. A PicnicController is wired to them by
 * reflection-style fills. The test loads the scene and taps the basket. It waits, for each
 * character, until a body or leg part has moved away from zero. It then drags that character's
 * tomato from its cloth point onto the character and checks that every part settles back to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Games.Picnic;
using UnityEngine;
using Xunit;

public class PicnicTests : IDisposable
{
    /// <summary>
    /// Basket tap point; it matches where GameContent.Button places the basket in BuildPicnic.
    /// </summary>
    private static readonly Vector2 BasketPoint = new Vector2(-10f, 0f);
    private static readonly Type[] Characters =
    {
        typeof(PicnicCharacterCandy), typeof(PicnicCharacterCookie), typeof(PicnicCharacterLavender),
        typeof(PicnicCharacterNoodle), typeof(PicnicCharacterShurup), typeof(PicnicCharacterSazhik)
    };

    public PicnicTests()
    {
        Scenes.Start();
    }

    public void Dispose()
    {
        Assert.Empty(Scenes.Stop());
    }

    [Fact]
    public void ACharacterFedMidwayThroughItsIdleMotionStandsBackInItsRestPose()
    {
        // Six tomatoes from the basement: each character wishes for one.
        GameController.ProductsFromBasement = Enumerable.Repeat(ProductId.tomato, Characters.Length).ToList();
        var characters = BuildPicnic();
        Scenes.Load(LevelId.Picnic);
        Player.Tap(BasketPoint);
        Player.RunSeconds(1.5f);

        for (var i = 0; i < characters.Count; i++)
        {
            // Body and legs start at rest (zero); the tomato is dropped while the idle motion has moved them.
            var parts = new[] { "_body", "_legLeft", "_legRight" }.Select(name => characters[i].GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic))
                .Where(field => field != null).Select(field => (Transform)field.GetValue(characters[i])).ToList();
            // Waits, at most 600 runs of the condition, until the idle motion has moved some part
            // by more than 0.01, so the feed really happens mid-motion.
            Assert.True(Player.RunUntil(() => parts.Any(part => Offset(part) > 0.01f), 600), characters[i].name);
            Scenes.Drag(ClothPoint(i), characters[i].transform.position);
            // The collider is disabled right after the drop, so a fed character cannot take a
            // second product.
            Assert.False(characters[i].BoxCollider.enabled);
            Player.RunSeconds(0.2f);
            // After 0.2 seconds each part must be within 0.001 of rest; the message carries the
            // character, part and offset for diagnosis.
            Assert.All(parts, part => Assert.True(Offset(part) < 0.001f, characters[i].name + part.name + Offset(part)));
        }
    }

    private static float Offset(Transform part)
    {
        // Folds the z angle into -180..180 so 359.5 counts as 0.5 and not 359.5, then adds the
        // absolute local y; a part at 359.5 degrees and y -0.2 gives 0.7.
        return Math.Abs((float)Math.IEEERemainder(part.localEulerAngles.z, 360.0)) + Math.Abs(part.localPosition.y);
    }

    /// <summary>
    /// Cloth points sit 20 units below their characters, e.g. i 2 gives (-2, -10) under the
    /// character at (-2, 10).
    /// </summary>
    private static Vector2 ClothPoint(int i) => new Vector2(-10f + 4f * i, -10f);

    /// <summary>Picnic: the six characters in a row, the basket and the tomato's prefab, a basket pivot and a cloth pivot for each.</summary>
    private static List<PicnicAbstractCharacter> BuildPicnic()
    {
        var characters = new List<PicnicAbstractCharacter>();
        // Obtained outside the scene callback so the same tomato prefab instance is passed to the
        // controller's productPrefabs.
        var tomato = RoadPicnicTests.Tomato();
        GameContent.Scene(LevelId.Picnic, () =>
        {
            Scenes.MainCamera();
            var root = new GameObject("Picnic").transform;
            var game = root.gameObject.AddComponent<PicnicController>();
            for (var i = 0; i < Characters.Length; i++)
            {
                var item = GameContent.Child(root, Characters[i].Name);
                item.transform.position = new Vector2(-10f + 4f * i, 10f);
                item.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
                var character = (PicnicAbstractCharacter)item.AddComponent(Characters[i]);
                // Each character gets a single Mouth child as its mouth path and is added to the
                // list in Characters order, so characters[i] stands above ClothPoint(i).
                characters.Add(GameContent.Fill(character, null, "_mouthPath", new List<Transform> { GameContent.Child(item.transform, "Mouth").transform }));
            }
            var basket = GameContent.Button<PicnicBasket>(BasketPoint, root);
            GameContent.Fill(basket, null, "boxCollider", basket.GetComponent<BoxCollider>());
            var pivots = Enumerable.Range(0, Characters.Length).Select(i => GameContent.Child(root, "ClothPivot").transform).ToList();
            // Each pivot is a distinct transform, so IndexOf returns its own position in the list
            // and pivot i lands on ClothPoint(i).
            pivots.ForEach(pivot => pivot.position = ClothPoint(pivots.IndexOf(pivot)));
            GameContent.Fill(GameObject.Find("SceneContext").AddComponent<PicnicInstaller>());
            // The same pivots serve as onTableClothProductPivots, and each gets a separate
            // BasketPivot child, keeping the two lists the same length as characters.
            GameContent.Fill(game, null, "allcharacters", characters.ToList(), "productPrefabs", new List<PicnicProduct> { tomato },
                "basketPivots", pivots.Select(pivot => GameContent.Child(root, "BasketPivot").transform).ToList(), "onTableClothProductPivots", pivots,
                "basket", basket, "_bgMusicController", GameContent.Child(root, "Music").AddComponent<BGMusicController>());
        });
        return characters;
    }
}
