/*
 * Holds the in-app product catalog and answers lookups by product enum or store id. The list is
 * built only when Init is called, after injection has filled the advertising fields that Filling
 * dereferences; until then every lookup finds nothing. Inactive products are left out of the
 * product listing and the id array.
 */
using Advertisment;
using Advertisment.Additional;
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Store
{
    public sealed class InAppDictionary : AbstractFactory<AbstractProductData, InAppProduct>
    {
        private List<AbstractProductData> _data = new List<AbstractProductData>();

        /// <summary>
        /// Filling is not called here because Zenject sets injected fields only after construction.
        /// </summary>
        public InAppDictionary() { }

        [Inject]
        private AdvertismentController _advertismentController;

        [Inject]
        private AdvertismentBannerController _adBanner;

        public void Init()
        {
            Filling();
        }

        protected override void Filling()
        {
            "_advertismentController".LogEditor(UnityEngine.Color.yellow);
            // Throws if injection has not run, since ToString is called on the field.
            _advertismentController.ToString().LogEditor(UnityEngine.Color.yellow);
            // Each call replaces the list, so calling Init again rebuilds the catalog rather than
            // duplicating entries.
            _data = new List<AbstractProductData>() {
                new NonConcumableProductData(InAppProduct.UnlockAll, "com.torravo.catspicnic.unlockall", true,"0.99","$",() =>
                {
                    // The action handed to the product hides banners and sets AdsDisabled through
                    // the injected controllers.
                    _adBanner.HideBanners();
                    _advertismentController.AdsDisabled = true;
                })
            };
        }

        public override AbstractProductData GetObject(InAppProduct inApp)
        {
            // Returns null when no product matches.
            return _data.FirstOrDefault(a => a.InApp == inApp);
        }

        public AbstractProductData GetDataByInAppId(string inAppId)
        {
            return _data.FirstOrDefault(a => a.InAppId == inAppId);
        }

        public List<AbstractProductData> GetInAppsList()
        {
            return _data.Where(a => a.IsActive).ToList();
        }

        /// <summary>
        /// Applies the same IsActive filter as GetInAppsList, projected to store ids.
        /// </summary>
        public string[] GetProductIdArray()
        {
            List<string> inAppIds = new List<string>();
            _data.Where(a => a.IsActive).ToList().ForEach(a => { inAppIds.Add(a.InAppId); });
            return inAppIds.ToArray();
        }
    }
}
