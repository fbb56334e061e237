/*
 * Converts the first touch to a world point with this object's UI camera and passes it to
 * ClickOnWater.
 */
using UnityEngine;

namespace Games.Fishing {
    public class FishingWaterController : AbstractButton {
        protected override void ButtonAction() {
            BaseGameController<FishingController>.Instance.ClickOnWater(tk2dUIManager.Instance.GetUICameraForControl(gameObject).ScreenToWorldPoint(Input.GetTouch(0).position));
        }
    }
}
