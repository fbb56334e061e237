/*
 * Shows the listed screens one at a time, in list order, each for _screenTime seconds, through a
 * coroutine started by StartLogoCycle, and then raises OnEnd. Every screen is hidden first, so
 * none stays visible from the scene setup. An empty list raises OnEnd inside the StartLogoCycle
 * call itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Logo.DefaultScreens
{
    /// <summary>
    /// Shows the logo screens one after another, each for its time, then raises OnEnd once.
    /// </summary>
    public class LogoController : MonoBehaviour
    {
        [SerializeField] private List<GameObject> _screens = new List<GameObject>();
        [SerializeField] private float _screenTime = 2f;

        public event Action OnEnd;

        public void StartLogoCycle()
        {
            StartCoroutine(LogoCycle());
        }

        private IEnumerator LogoCycle()
        {
            _screens.ForEach(screen => screen.SetActive(false));
            foreach (GameObject screen in _screens)
            {
                screen.SetActive(true);
                // WaitForSeconds uses scaled time, so while Time.timeScale is 0 the current screen
                // stays on.
                yield return new WaitForSeconds(_screenTime);
                screen.SetActive(false);
            }

            OnEnd?.Invoke();
        }
    }
}
