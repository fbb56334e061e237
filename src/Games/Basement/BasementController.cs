/*
 * Runs the basement minigame, where the player drags products into a basket in the order a wish
 * bubble asks for them. StartGame builds wantList, and the head of that list is always the product
 * on request. ShowRequestProduct shows that product in the bubble, and its coroutine sets
 * currentProductToCollect only once the bubble has finished scaling in. A matching PlaceProduct
 * call removes the head and hides the bubble. PlaceProductToBasket animates the product into a
 * basket slot and then either shows the next request or ends the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

using Zenject;

using TMPro;

namespace Games.Basement
{
    public class BasementController : BaseGameController<BasementController>
    {
        [Inject]
        readonly SoundManager _soundManager;
        [Inject]
        readonly PopupManager _popupManager;
        
        [SerializeField]
        int winProductCount;
        [SerializeField]
        tk2dUIProgressBar counterProgressBar;

        [SerializeField]
        TextMeshPro counterVisualizer;
        [SerializeField]
        tk2dCamera mainCamera;

        [SerializeField]
        List<GameProduct> productWishPrefabs;
        [SerializeField]
        List<GameProduct> productsInScene;

        [SerializeField]
        Transform basketUpPathPivotLeft;
        [SerializeField]
        Transform basketUpPathPivotRight;
        [SerializeField]
        List<Transform> basketProductPivots;
        [SerializeField]
        Transform character, bubbleParent, bubble, basket, productBubbleSetupPoint;

        [SerializeField]
        BasementCharacter _char;

        /// <summary>
        /// Read in OnPopupClose, but no code in this class sets it to true.
        /// </summary>
        bool showUnlockProductPopup;

        List<ProductId> wantList;

        GameProduct productInBubble;
        Transform productInBubbleTR;

        public ProductId RequestedProduct { get { return currentProductToCollect; } }

        ProductId currentProductToCollect;
        protected override string StartGameEventName { get { return "start_L_1"; } }
        protected override string EndGameEventName { get { return "Time_to_finish_L_1"; } }

        /// <summary>
        /// FirstSolution is set before base.Start runs, so it is already in place for the base
        /// class start-up.
        /// </summary>
        protected override void Start()
        {
            FirstSolution = new SerializedPrefsBool(
            string.Format("Level.{0}.FirstSolution", LevelId.GameBasement.ToString()).EncryptToBase64(), true);

            base.Start();
        }

        protected override void StartGame()
        {
            // wantList starts with every unlocked product marked as just unlocked. It is then
            // topped up with randomly ordered other unlocked products until it holds
            // winProductCount items, and is shuffled at the end. For example, with winProductCount
            // 5 and 2 just-unlocked products, 3 others are added.
            PopupWin.LevelToReturn = LevelId.GameRoad;

            // UNLOCKed and not Just Unlocked
            var unlockedProducts = ProductConfig.Config.FindAll(productConfig => productConfig.IsUnlocked);
            wantList = unlockedProducts.FindAll(productConfig => productConfig.IsJustUnlocked).Select(productConfig => productConfig.Product).ToList();

            wantList.AddRange(unlockedProducts.FindAll(productConfig => !productConfig.IsJustUnlocked).OrderBy(productConfig => UnityEngine.Random.Range(0f, 1f)).Take(winProductCount - wantList.Count).Select(productConfig => productConfig.Product).ToList());
            wantList = wantList.OrderBy(productId => UnityEngine.Random.Range(0f, 1f)).ToList();

            // GameController receives a separate copy, so the RemoveAt calls in PlaceProduct do
            // not change it.
            GameController.ProductsFromBasement = wantList.Select(productID => productID).ToList();
            GameController.BasementGameComplete = false;

            ShowRequestProduct();

            var cameraMinPosX = mainCamera.ScreenExtents.xMin;
            var cameraMaxPosX = mainCamera.ScreenExtents.xMax;

            // A product counts as on screen only when its x lies strictly between the camera's
            // left and right screen extents.
            productsInScene.ForEach(product => product.IsOnScene = product.transform.position.x > cameraMinPosX && product.transform.position.x < cameraMaxPosX);

            RefreshProgressPanel();

            base.StartGame();
        }

        protected override void EndGame()
        {
            GameController.BasementGameComplete = true;

            base.EndGame();
        }

        void OnPopupClose(PopupId popupID)
        {
            // Invoke with a 0 delay calls ShowPopupUnlockProduct by name rather than directly
            // inside the close callback.
            if (showUnlockProductPopup && popupID == PopupId.MiniGameWin)
                Invoke("ShowPopupUnlockProduct", 0);
        }

        void ShowRequestProduct()
        {
            // The old bubble tween and the old wish product are cleared before the empty check, so
            // the bubble is also cleaned up after the last product.
            if (DOTween.IsTweening(bubble))
                DOTween.Kill(bubble);

            if (productInBubble != null)
                Destroy(productInBubble.gameObject);

            if (wantList.IsNullOrEmpty())
                return;

            var neededProduct = wantList.First();

            // The bubble is mirrored when the requested product's origin lies to the character's
            // left in the character's local space. This needs a scene product with a matching
            // ProductID, because First throws if none is found.
            bubbleParent.transform.localScale = character.InverseTransformPoint(productsInScene.First(productInScene => productInScene.ProductID == neededProduct).OriginPos).x < 0 ? new Vector3(-1, 1, 1) : Vector3.one;

            // The copy in the bubble is for display only: it cannot be dragged and its collider is
            // turned off.
            productInBubble = Instantiate(productWishPrefabs.Find(productWishPrefab => productWishPrefab.ProductID == neededProduct));
            productInBubbleTR = productInBubble.transform;
            productInBubbleTR.SetParent(productBubbleSetupPoint);
            productInBubbleTR.localPosition = Vector3.zero;
            productInBubbleTR.localScale = Vector3.one;

            productInBubble.InWishBubble = true;
            productInBubble.DragEnabled = false;
            productInBubble.Collider.enabled = false;

            // The coroutine is started by name so that HideRequestProduct can stop it by the same
            // name.
            StartCoroutine("ShowRequestProductAnim");
        }

        IEnumerator ShowRequestProductAnim()
        {
            _char.StandBase();

            yield return new WaitForSeconds(0.5f);

            // During the 0.5 second wait the game may have ended, and in that case the bubble is
            // never shown.
            if (State == BaseGameState.Ended)
                yield break;

            // The eyes turn toward the mirrored side of the bubble. A negative x scale makes the
            // character look right.
            if (bubbleParent.transform.localScale.x < 0)
                _char.LookRight();
            else
                _char.LookLeft();
            
            // The request becomes active only after the 0.5 second delay and the 0.5 second scale
            // finish. Until then RequestedProduct does not report the new product.
            bubble.DOScale(Vector3.one, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {currentProductToCollect = wantList.First();});
        }

        void HideRequestProduct()
        {
            // Stopping the show coroutine keeps a show that is still waiting from scaling the
            // bubble back up after it has been hidden.
            StopCoroutine("ShowRequestProductAnim");

            if (DOTween.IsTweening(bubble))
                DOTween.Kill(bubble);

            bubble.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear);
        }

        public void PlaceProductToBasket(GameProduct product)
        {
            // Clearing the request right away means RequestedProduct reports none while the
            // product moves and until the next bubble has finished scaling in.
            currentProductToCollect = ProductId.none;

            var productTR = product.transform;
            // The path enters the basket over the side the product is on. A positive x in the
            // basket's local space picks the right pivot.
            var basketTopPivot = basket.InverseTransformPoint(productTR.position).x > 0 ? basketUpPathPivotRight.position : basketUpPathPivotLeft.position;
            // The slot depends on how many wanted products remain when this runs. For example,
            // with 5 pivots and 4 products left it uses index 0, and with none left it uses index
            // 4.
            var basketPivot = basketProductPivots[basketProductPivots.Count - 1 - wantList.Count()].position;

            var path = new[]
            {
                basketTopPivot, basketPivot
            };

            productTR.DORotate(Vector3.zero, 0.5f);
            // SetSpeedBased makes the value 15 a speed instead of a duration. The Started check
            // keeps an ended game from being ended again or from showing a new request.
            productTR.DOPath(path, 15).SetSpeedBased().SetEase(Ease.OutCubic).OnComplete(delegate
            {
                if (wantList.Count == 0 && State == BaseGameState.Started)
                    EndGame();
                else
                    if (State == BaseGameState.Started)
                    ShowRequestProduct();
            });
        }

        public bool PlaceProduct(ProductId product)
        {
            // Returns false for a wrong product, or once every product is already collected.
            if (wantList.IsNullOrEmpty())
                return false;
            
            if (wantList.First() == product)
            {
                _soundManager.PlaySfx("gameCommon_rightAction");

                wantList.RemoveAt(0);
                HideRequestProduct();

                _char.StandHappy();

                RefreshProgressPanel();
                // After the last match, every scene product stops its drag and gets no more input.
                if (wantList.IsNullOrEmpty())
                {
                    productsInScene.ForEach(productInScene =>
                    {
                        productInScene.InterruptDrag();
                        productInScene.DragEnabled = false;
                        productInScene.Collider.enabled = false;
                    });
                }
                return true;
            }

            return false;
        }

        void RefreshProgressPanel()
        {
            // Fills the bar with the share of products already collected. For example, with
            // winProductCount 5 and 2 left the bar is 0.6 and the counter shows "2".
            counterProgressBar.Value = (float)(winProductCount - wantList.Count) / winProductCount;
            counterVisualizer.text = "" + wantList.Count;
        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started)
                _soundManager.PlayVoice("v_d_tutor_basement");
        }

        protected override void OnEnable()
        {
            // The subscription here and the removal in OnDisable come as a pair, so a disabled
            // controller does not receive popup-close events.
            _popupManager.OnPopupClose += OnPopupClose;

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            _popupManager.OnPopupClose -= OnPopupClose;

            base.OnDisable();
        }
    }
}
