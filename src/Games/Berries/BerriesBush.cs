/*
 * Holds the berries on one bush and drops each one from its list when that berry raises
 * OnBasketPlace. As a result, Clear and Berries reflect only the berries still on the bush, and
 * Clear becomes true once every listed berry has been placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Games.Berries
{
    public class BerriesBush : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private List<BerryController> berries = new List<BerryController>();

        #endregion

        #region Props

        /// <summary>
        /// Returns a new list, so callers can enumerate it while berries are being removed from the
        /// bush.
        /// </summary>
        public List<BerryController> Berries => berries.Select(obj => obj).ToList();
        
        #endregion

        #region METHODS

        private void OnRemoveBerryFromBush(BerryController berry)
        {
            berries.Remove(berry);
        }

        private void OnEnable()
        {
            // Subscriptions follow the component's enabled state; only berries still in the list
            // at that moment are subscribed or unsubscribed.
            berries.ForEach(
                berry =>
                {
                    berry.OnBasketPlace += OnRemoveBerryFromBush;
                });
        }

        private void OnDisable()
        {
            berries.ForEach(
                berry =>
                {
                    berry.OnBasketPlace -= OnRemoveBerryFromBush;
                });
        }

        public bool Clear => berries.IsNullOrEmpty();

        #endregion
    }
}
