/*
 * Foreground butterfly spawner. It first fires after 1 to 2.5 s and then at a fixed 2.5 to 5 s
 * interval chosen once in Start, each time launching a random hidden butterfly while fewer than
 * two are shown.
 */
using System.Linq;
using Games.Batterfly;
using UnityEngine;

public class PicnicLevelEffectBatterflyFront : MonoBehaviour
{
    [SerializeField]
    private System.Collections.Generic.List<BatterflyBatterfly> butterflies = new System.Collections.Generic.List<BatterflyBatterfly>();

    BatterflyBatterfly lastBatterfly;
    void Start()
    {
        this.InvokeRepeating("SpawnBatterfly", Random.Range(1f, 2.5f), Random.Range(2.5f, 5f));
    }

    void SpawnBatterfly()
    {
        if (butterflies.Where(butterfly => butterfly.IsShown).Count() < 2)
        {
            // The previous pick is excluded, so the same butterfly is not sent twice in a row.
            lastBatterfly = butterflies.Where(butterfly => !butterfly.IsShown && butterfly != lastBatterfly).ToList().GetRandomItem();
            lastBatterfly.MovementOnPicnicFront();
        }
    }
}
