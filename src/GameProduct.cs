/*
 * Draggable product in the basement game that joins HelpController's list while enabled and hides
 * itself in Start unless its ProductConfig entry is unlocked. On the first start after unlocking,
 * it flies in from an off-screen pivot. A drop or click that matches the bucket hands the product
 * to the basement controller and locks it in place; a mismatch plays the wrong-action sounds.
 * ProductConfig stores each product's unlock flags in persisted prefs.
 */
using DG.Tweening;
using Games;
using Games.Basement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public class GameProduct : GameDragAndClickItem<ProductId, BasementBucket>, IHelpObject
{

    [Inject]
    private readonly SoundManager _soundManager;
    [SerializeField]
    private ProductId _productID;
    [SerializeField]
    private BasementBucket _basket;
    [SerializeField]
    private Transform _rightOutOfScreenPivot;
    [SerializeField]
    private Transform _leftOutOfScreenPivot;
    [SerializeField]
    private Transform helpGhost;

    [SerializeField]
    private Transform helpGhostTarget;

    private bool isOnScene = false;
    private bool _inWishBubble = false;

    public ProductId ProductID => _productID;
    protected override BasementBucket Target => _basket;
    protected override ProductId _id => _productID;
    public Vector3 OriginPos => _originPos;

    /// <summary>
    /// Help is offered only while the product can be dragged, has been marked on scene through
    /// IsOnScene, and is the product the basement controller currently requests.
    /// </summary>
    public bool HelpAvailable => DragEnabled && isOnScene && BaseGameController<BasementController>.Instance.RequestedProduct == _productID;

    public bool IsOnScene { set => isOnScene = value; }
    public bool InWishBubble { set => _inWishBubble = value; }
    /// <summary>
    /// Editor helper that builds the help ghost: it copies the child named "sprite" under a new
    /// GhostItem child at the product's origin, offsets the copy -0.1 on z and gives it half alpha.
    /// </summary>
    [ContextMenu("Do ghost")]
    private void DoGhost()
    {
        var oldGhost = transform.Find("sprite");
        var newGhost = Instantiate(oldGhost.gameObject);
        helpGhost = new GameObject("GhostItem").transform;
        helpGhost.SetParent(transform);
        helpGhost.localScale = Vector3.one;
        helpGhost.localPosition = Vector3.zero;

        newGhost.name = "sprite";
        newGhost.transform.SetParent(helpGhost);
        newGhost.transform.localPosition = new Vector3(0, 0, -0.1f);
        newGhost.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        SubscribeToHelpController();

        _originPos = transform.localPosition;
    }

    private void Start()
    {
        // Find returns null for a product with no entry, so every ProductId used in a scene needs
        // a row in ProductConfig.Config.
        var config = ProductConfig.Config.Find(productConfig => productConfig.Product == _productID);

        if (!config.IsUnlocked)
        {
            gameObject.SetActive(false);
            return;
        }

        // The fly-in runs only outside the wish bubble, only for a just-unlocked product and only
        // in the GameBasement scene; the flag is cleared when the flight ends, so it plays once.
        if (!_inWishBubble)
        {
            if (config.IsJustUnlocked)
            {
                if (SceneManager.GetActiveScene().name == LevelId.GameBasement.ToString())
                {
                    FlyOnScreenFromRight();
                }
            }
        }
    }

    private void FlyOnScreenFromRight()
    {
        var originPos = transform.position;

        // Picks the pivot farther from the product: 3 units to the left pivot and 8 to the right
        // pivot selects the right one.
        var flyPivot = Vector3.Distance(transform.position, _leftOutOfScreenPivot.position) > Vector3.Distance(transform.position, _rightOutOfScreenPivot.position) ? _leftOutOfScreenPivot : _rightOutOfScreenPivot;

        // Path runs 10 units below the origin's z, from the pivot through a point 2 units above
        // the halfway mark to the spot over the origin; the object snaps back to originPos at the
        // end.
        var path = new Vector3[]
        {
            new Vector3(flyPivot.position.x, flyPivot.position.y, originPos.z - 10f),
            Vector3.Lerp(new Vector3(flyPivot.position.x, flyPivot.position.y, transform.position.z - 10f), originPos - Vector3.forward * 10, 0.5f) + Vector3.up * 2f,
            originPos - Vector3.forward * 10
        };

        transform.position = path[0];

        // With SetSpeedBased, the 10 is a speed rather than a duration, so a longer path takes
        // longer.
        transform
            .DOPath(path, 10, PathType.CatmullRom)
            .SetSpeedBased()
            .SetEase(Ease.InOutCubic)
            .OnComplete(() =>
            {
                transform.position = originPos;
                var config = ProductConfig.Config.Find(productConfig => productConfig.Product == _productID);
                config.IsJustUnlocked = false;
            });
    }

    protected override void OnDisable()
    {
        UnsubscribeFromHelpController();

        base.OnDisable();
    }

    public void ShowHelp()
    {
        // Each 1.5 s move toward helpGhostTarget ends by hiding the ghost and scheduling ShowHelp
        // again 1 s later, so the hint repeats until HideHelp stops it.
        helpGhost.transform.localPosition = new Vector3(0, 0, -7);
        helpGhost.DOMove(helpGhostTarget.position, 1.5f)
            .OnStart(() =>
            {
                helpGhost.gameObject.SetActive(true);
            })
            .OnComplete(() =>
            {
                helpGhost.gameObject.SetActive(false);
                Invoke("ShowHelp", 1);
            });
    }

    public void HideHelp()
    {
        // Both the tween and the pending Invoke must be stopped; if either is left, the loop
        // starts again.
        if (helpGhost.DOIsTweening())
        {
            helpGhost.DOKill();
        }

        CancelInvoke("ShowHelp");
        helpGhost.transform.localPosition = Vector3.zero;
        helpGhost.gameObject.SetActive(false);
    }

    public void SubscribeToHelpController()
    {
        // HelpObjects is static and shared, so Add here must be matched by Remove in OnDisable.
        HelpController.HelpObjects.Add(this);
    }
    public void UnsubscribeFromHelpController()
    {
        HelpController.HelpObjects.Remove(this);
    }
    protected override void RightAction(BasementBucket target)
    {
        // Dragging and the collider are both switched off, so a placed product cannot be grabbed
        // or clicked again.
        DragEnabled = false;
        BaseGameController<BasementController>.Instance.PlaceProductToBasket(this);
        target.LauchRightParticles();
        ActionSoundController.Instance.PlayRightSound();
        Collider.enabled = false;
    }

    protected override void WrongAction()
    {
        _soundManager.PlaySfx("gameCommon_wrongAction");
        ActionSoundController.Instance.PlayWrongSound();
    }

    protected override int GetLayerMask() => 1 << 8;
}

public class ProductConfig
{
    public ProductId Product;
    private SerializedPrefsBool isJustUnlocked;
    private SerializedPrefsBool isUnlocked;
    public ProductConfig(ProductId NewProduct)
    {
        Product = NewProduct;
        isUnlocked = new SerializedPrefsBool(string.Format("Product.{0}.Unlocked", Product.ToString()).EncryptToBase64(), false);
        isJustUnlocked = new SerializedPrefsBool(string.Format("Product.{0}.JustUnlocked", Product.ToString()).EncryptToBase64(), false);
    }

    public bool IsJustUnlocked { get => isJustUnlocked.Value; set => isJustUnlocked.Value = value; }
    /// <summary>
    /// Unlocking is one-way: false is ignored, and only the first true also raises IsJustUnlocked,
    /// which queues the fly-in.
    /// </summary>
    public bool IsUnlocked
    {
        get => isUnlocked.Value;
        set
        {
            if (!value)
                return;
            if (!isUnlocked.Value)
            {
                IsJustUnlocked = true;
                isUnlocked.Value = true;
            }
        }
    }
    /// <summary>
    /// Each initializer first sets IsUnlocked, which would raise IsJustUnlocked, and then clears
    /// it, so default products start unlocked with no fly-in; the other entries keep their stored
    /// prefs, which default to false.
    /// </summary>
    public static List<ProductConfig> Config = new List<ProductConfig>()
    {
        new ProductConfig(ProductId.tomato){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.cucumber){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.cabbageJar),
        new ProductConfig(ProductId.raspberryJar),
        new ProductConfig(ProductId.raisin){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.orange){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.banana),
        new ProductConfig(ProductId.tea),
        new ProductConfig(ProductId.milk),
        new ProductConfig(ProductId.carrot),
        new ProductConfig(ProductId.appleGreen){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.appleRed){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.appleYellow),
        new ProductConfig(ProductId.cheese),
        new ProductConfig(ProductId.nuts),
        new ProductConfig(ProductId.fruitsDry),
        new ProductConfig(ProductId.cabbage){IsUnlocked = true, IsJustUnlocked = false},
        new ProductConfig(ProductId.candys),
        new ProductConfig(ProductId.bread),
        new ProductConfig(ProductId.carrotJar),
        new ProductConfig(ProductId.beetJat),
        new ProductConfig(ProductId.ketchup),
    };
}
