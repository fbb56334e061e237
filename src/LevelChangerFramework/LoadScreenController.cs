/*
 * Listens to LevelChanger's static load-screen show and hide events only while enabled;
 * unsubscribing in OnDisable keeps the static events from holding a disabled or destroyed
 * instance.
 */
using UnityEngine;

namespace LevelChangerFramework
{
    public class LoadScreenController : MonoBehaviour
    {
        private void OnEnable()
        {
            LevelChanger.OnLoadScreenShow += OnShowHandler;
            LevelChanger.OnLoadScreenHide += OnHideHandler;
        }

        private void OnDisable()
        {
            LevelChanger.OnLoadScreenShow -= OnShowHandler;
            LevelChanger.OnLoadScreenHide -= OnHideHandler;
        }

        private void OnShowHandler()
        {

        }

        private void OnHideHandler()
        {

        }
    }
}
