/// <summary>
/// Keys of the sound effects that RoadGameController plays, as the sound data file names them.
/// </summary>
public static class SoundKeys
{
    public const string gameCommon_gratsShort = "gameCommon_gratsShort";
    public const string gameRoad_carMove = "gameRoad_carMove";
    public const string gameRoad_carCharacterStart = "gameRoad_carCharacterStart";
    public const string gameRoad_carStop = "gameRoad_carStop";
}
