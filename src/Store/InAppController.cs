/*
 * Static entry point for in-app purchases. It lazily creates the store manager
 * (GooglePlayInAppManager here) and the product dictionary, and it runs purchase and restore
 * requests only after an internet connection check. A flag keeps the store-connection overlay from
 * being shown or hidden twice in a row. Managers call back into PurchaseSuccesses and
 * ProductListReceived, which raise static events for the UI. It also adds up foreground seconds in
 * persisted prefs, counting from a resume or a purchase to the next pause, and clears a persisted
 * flag on the first purchase.
 */
using SmartLocalization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public sealed class InAppController : SingletonMonoBehaviour<InAppController>
    {
        /// <summary>
        /// Prefs keys for the two stored dates; changing either string leaves values saved under
        /// the old key unread.
        /// </summary>
        public const string SubscriptionExpirationDatePrefs = "LDkl432lfkjdFlkfjtld";
        public const string CurrentDatePrefs = "asfklsl4KLJ4lfs";

        public const float YieldRestoreTime = 1.5f;

        /// <summary>
        /// Overlay object shown while a store operation runs, assigned in the inspector.
        /// </summary>
        [SerializeField] private GameObject _connectionToStore;

        private static AbstractProductData _cachedInApp;

        private static AbstractInAppManager _inAppManager;
        private static AbstractInAppManager InAppManager
        {
            get
            {
                // Created on first access, at the latest from OnAwake. A UnityIAPManager
                // subclass's constructor reads InAppDic, which in turn needs Instance and its
                // _diContainer.
                if (_inAppManager == null)
                {
                    _inAppManager = new GooglePlayInAppManager();
                }

                return _inAppManager;
            }
        }

        private static InAppDictionary _inAppDic;
        public static InAppDictionary InAppDic
        {
            get
            {
                if (_inAppDic == null)
                {
                    StringExtensions.LogEditor("Instance._diContainer", Color.magenta);

                    // The dictionary is built through the dependency container, and Init runs once
                    // before it is first returned.
                    _inAppDic = Instance._diContainer.Instantiate<InAppDictionary>();

                    _inAppDic.Init();
                }

                return _inAppDic;
            }
        }

        private SerializedPrefsString _subscriptionExpirationDate;
        /// <summary>
        /// Both dates are stored as decimal strings and only work after OnAwake has created their
        /// backing prefs; the default "0" reads as 0, and a non-numeric stored value makes
        /// Convert.ToInt64 throw FormatException.
        /// </summary>
        public long SubscriptionExpirationDate { get { return Convert.ToInt64(_subscriptionExpirationDate.Value); } set { _subscriptionExpirationDate.Value = value.ToString(); } }

        private SerializedPrefsString _currentDate;
        public long CurrentDate { get { return Convert.ToInt64(_currentDate.Value); } set { _currentDate.Value = value.ToString(); } }

        public bool IsSubscriptionActive
        {
            get
            {
                // Reports no active subscription whatever dates are stored.
                return false;
            }
        }

        /// <summary>
        /// Each access builds a new dialog with text looked up at that moment, so it uses the
        /// current language; the three dialogs below work the same way.
        /// </summary>
        public static MobileSystemDialog SuccesBuy => new MobileSystemDialog(
                                                                                LanguageManager.Instance.GetTextValue("Store.Dialog.Title"),
                                                                                LanguageManager.Instance.GetTextValue("Store.Dialog.PurchaseSuccesses"),
                                                                                new List<MobileSystemDialogButton>()
                                                                                {
                                                                                    new MobileSystemDialogButton(LanguageManager.Instance.GetTextValue("Store.Dialog.Ok"), null)
                                                                                });

        public static MobileSystemDialog SuccesRestore => new MobileSystemDialog(
                                                                                    LanguageManager.Instance.GetTextValue("Store.Dialog.Title"),
                                                                                    LanguageManager.Instance.GetTextValue("Store.Dialog.RestoreSuccesses"),
                                                                                    new List<MobileSystemDialogButton>()
                                                                                    {
                                                                                        new MobileSystemDialogButton(LanguageManager.Instance.GetTextValue("Store.Dialog.Ok"), null)
                                                                                    });


        public static MobileSystemDialog NothingToRestore => new MobileSystemDialog(
                                                                                        LanguageManager.Instance.GetTextValue("Store.Dialog.Title"),
                                                                                        LanguageManager.Instance.GetTextValue("Store.Dialog.NothingToRestore"),
                                                                                        new List<MobileSystemDialogButton>()
                                                                                        {
                                                                                            new MobileSystemDialogButton(LanguageManager.Instance.GetTextValue("Store.Dialog.Ok"), null)
                                                                                        });

        public static MobileSystemDialog AlreadyRestored => new MobileSystemDialog(
                                                                                        LanguageManager.Instance.GetTextValue("Store.Dialog.Title"),
                                                                                        LanguageManager.Instance.GetTextValue("Store.Dialog.AlreadyRestored"),
                                                                                        new List<MobileSystemDialogButton>()
                                                                                        {
                                                                                            new MobileSystemDialogButton(LanguageManager.Instance.GetTextValue("Store.Dialog.Ok"), null)
                                                                                        });

        public static event Action OnProductListReceived;

        public static event Action<InAppProduct> OnPurchaseSuccesses;

        /// <summary>
        /// Ensures ShowProgressActivity and HideProgressActivity each run once per show/hide pair.
        /// </summary>
        private static bool _isShowedConnectionToStore = false;

        private static SerializedPrefsBool _timerActive;
        private static SerializedPrefsBool TimerActive
        {
            get
            {
                if (_timerActive == null)
                {
					// Starts as true, so the first successful purchase, even one in an earlier
					// run, is the one that clears it.
					_timerActive = new SerializedPrefsBool("INAPP_TIMER_IS_ACTIVE", true);
                }

                return _timerActive;
            }
        }

        private static SerializedPrefsInt _timer;

        private static DateTime _startAppTime;

        private static SerializedPrefsInt Timer
        {
            get
            {
                if (_timer == null)
                {
                    // Foreground seconds added up across runs, starting at 0.
                    _timer = new SerializedPrefsInt("INAPP_TIMER_VALUE", 0);
                }

                return _timer;
            }
        }

        protected override void OnAwake()
        {
            // The backing prefs are created before the manager and default to "0", so both date
            // getters read 0 until set.
            _subscriptionExpirationDate = new SerializedPrefsString(SubscriptionExpirationDatePrefs, "0");
            _currentDate = new SerializedPrefsString(CurrentDatePrefs, "0");

            // Reading InAppManager here creates the manager, and for UnityIAPManager subclasses
            // that starts Unity IAP initialization; Init itself only logs.
            InAppManager.Init();
        }

        /// <summary>
        /// Calls Init again on the existing manager; once a manager exists, no new one is created.
        /// </summary>
        private void InvokeInit()
        {
            InAppManager.Init();
        }

        public static void PurchaseProduct(InAppProduct productType)
        {
            // The manager is called only from the callback passed to
            // InternetConnection.CheckConnection, together with the buy message variant.
            InternetConnection.CheckConnection(() =>
            {
                InAppManager.PurchaseProduct(productType);
            }, null, InternetConnection.LostInternetMessage.buy);
        }

        public static void RestorePurchases()
        {
            InternetConnection.CheckConnection(() =>
            {
                InAppManager.RestorePurchases();
            }, null, InternetConnection.LostInternetMessage.restore);
        }

        public static void ProductListReceived()
        {
            if (OnProductListReceived != null)
            {
                OnProductListReceived();
            }
        }

        /// <summary>
        /// Called by managers from ComplitePurchase. The first success while TimerActive is true
        /// adds the seconds since the last resume to Timer and clears the flag for good.
        /// </summary>
        public static void PurchaseSuccesses(InAppProduct productType)
        {
            if (TimerActive.Value)
            {
                TimerActive.Value = false;
                Timer.Value += (int)(DateTime.Now - _startAppTime).TotalSeconds;
                // The next pause counts from here, so these seconds are not added twice.
                _startAppTime = DateTime.Now;
            }

            if (OnPurchaseSuccesses != null)
            {
                OnPurchaseSuccesses(productType);
            }
        }

        /// <summary>
        /// Called before a purchase or restore. Further calls while the overlay is shown do
        /// nothing, so a single Hide closes it.
        /// </summary>
        public static void ShowConnectionToStore()
        {
            if (!_isShowedConnectionToStore)
            {
                InAppManager.ShowProgressActivity();

                _isShowedConnectionToStore = true;

                // Needs the scene Instance to exist and the overlay object to be assigned.
                Instance._connectionToStore.SetActive(true);
            }
        }

        /// <summary>
        /// Called on a missing controller, a purchase failure, an invalid receipt or a completed
        /// purchase, and does nothing if the overlay is not shown.
        /// </summary>
        public static void HideConnectionToStore()
        {
            if (_isShowedConnectionToStore)
            {
                InAppManager.HideProgressActivity();

                _isShowedConnectionToStore = false;

                Instance._connectionToStore.SetActive(false);
            }
        }



        /// <summary>
        /// The body is empty, so every DebugMessage call in the store code produces no output.
        /// </summary>
        public static void DebugMessage(string text)
        {
        }

        /// <summary>
        /// Pausing adds the seconds since the last resume or first purchase, whatever TimerActive
        /// holds, and resuming restarts the count. A pause 120 seconds after resume adds 120; paused
        /// time is never counted.
        /// </summary>
        private void OnApplicationPause(bool status)
        {
            if (status)
            {
                Timer.Value += (int)(DateTime.Now - _startAppTime).TotalSeconds;
            }
            else
            {
                _startAppTime = DateTime.Now;
            }
        }
    }
}
