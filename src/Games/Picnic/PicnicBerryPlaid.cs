/*
 * Turns on one of three berry labels on the plaid to match GameController.CollectedBerry whenever
 * the object becomes enabled, and turns the other two off. The value is read only on enable, so a
 * later change is not shown until reactivation. Values other than Red or Blue show the raspberry
 * label.
 */
using Games;
using Games.Berries;

using UnityEngine;
using Zenject;

namespace Games.Picnic
{
    public class PicnicBerryPlaid : MonoBehaviour
    {
        [SerializeField] private Transform redLabel;
        [SerializeField] private Transform blueLabel;
        [SerializeField] private Transform raspberryLabel;

        void OnEnable()
        {
            if (GameController.CollectedBerry == BerriesID.Red)
            {
                redLabel.gameObject.SetActive(true);
                blueLabel.gameObject.SetActive(false);
                raspberryLabel.gameObject.SetActive(false);
            }
            else if (GameController.CollectedBerry == BerriesID.Blue)
            {
                redLabel.gameObject.SetActive(false);
                blueLabel.gameObject.SetActive(true);
                raspberryLabel.gameObject.SetActive(false);
            }
            else
            {
                redLabel.gameObject.SetActive(false);
                blueLabel.gameObject.SetActive(false);
                raspberryLabel.gameObject.SetActive(true);
            }
        }
    }
}
