/// <summary>
/// Keys of the voice lines that RoadGameController plays, as the sound data file names them.
/// </summary>
public static class VoiceKeys
{
    public const string v_d_chooseChar1 = "v_d_chooseChar1";
    public const string v_d_tutor_basementutor_tapToStart = "v_d_tutor_basementutor_tapToStart";
}
