/*
 * Background butterfly spawner. It first fires after 1 to 1.5 s and then at a fixed 1 to 2 s
 * interval, both chosen once in Start, and each time sends a random hidden butterfly flying while
 * fewer than six are shown.
 */
using System.Linq;
using Games.Batterfly;
using UnityEngine;

public class PicnicLevelEffectBatterflyBack : MonoBehaviour
{
    [SerializeField]
    private System.Collections.Generic.List<BatterflyBatterfly> butterflies = new System.Collections.Generic.List<BatterflyBatterfly>();

    BatterflyBatterfly lastBatterfly;
    void Start()
    {
        this.InvokeRepeating("SpawnBatterfly", Random.Range(1f, 1.5f), Random.Range(1f, 2f));
    }

    void SpawnBatterfly()
    {
        if (butterflies.Where(butterfly => butterfly.IsShown).Count() < 6)
        {
            // Any hidden butterfly can be chosen, including the one sent last time.
            butterflies.Where(butterfly => !butterfly.IsShown).ToList().GetRandomItem().MovementOnPicnicBack();

        }
    }
}
