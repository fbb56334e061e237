/*
 * Selects which lost-internet message to show, with none as the zero default.
 */
using UnityEngine;

public enum LostInternetMessage
{
    none,
    buy,
    restore,
    transition,
    watchAds
}
