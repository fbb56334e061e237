/// <summary>
/// Picnic character states valued 0 to 3: idle, happy, take and eat.
/// </summary>
public enum PicnicCharacterState
{
	idle,
	happy,
	take,
	eat
}
