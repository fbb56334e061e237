/*
 * Tag strings passed as the tag argument of IDebugService.Log, such as INAPP for purchase logs.
 */
using UnityEngine;
using Zenject;

public static class DebugServiceTagConsts
{
    public const string ADS = "DEBUG_ADS";
    public const string INAPP = "DEBUG_INAPP";
    public const string EVENT = "EVENT";
    public const string FEEDBACK = "FEEDBACK";
    public const string SMLOC = "SMLOC";
    public const string GAME = "GAME";
}
