/*
 * Drives a consent popup with three groups of page objects. Agree or disagree hides the start page
 * objects, shows the matching result page and stores the choice. ClosePopup later reports that
 * stored choice through one of two static callbacks, and an unset callback is skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Advertisment
{
    public class AppodealConsentPopupManagerCrutch : PopupScreenFullscreen
    {
        [SerializeField]
        private List<GameObject> _startPageObjs;
        
        [SerializeField]
        private List<GameObject> _agreePageObjs;
        
        [SerializeField]
        private List<GameObject> _disagreePageObjs;
        
        public static Action _onAgreeCallback;
        public static Action _onDisagreeCallback;

        private bool _result;
        
        public void AgreeButtonClick()
        {
            _result = true;
            _startPageObjs.ForEach(pageObj => pageObj.SetActive(false));
            _agreePageObjs.ForEach(pageObj => pageObj.SetActive(true));
        }

        public void DisagreeButtonClick()
        {
            _result = false;
            _startPageObjs.ForEach(pageObj => pageObj.SetActive(false));
            _disagreePageObjs.ForEach(pageObj => pageObj.SetActive(true));
        }

        public void ClosePopup()
        {
            // _result defaults to false, so closing before any click reports disagreement.
            if(_result)
                _onAgreeCallback?.Invoke();
            else
                _onDisagreeCallback?.Invoke();
        }
    }
}
