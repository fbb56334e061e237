/// <summary>
/// Sound categories Sfx, Music and Voice, valued 0 to 2.
/// </summary>
public enum SoundGroup
{
	Sfx,
	Music,
	Voice
}
