/// <summary>
/// Mushroom kinds: None is 0, followed by Eatable and Poison.
/// </summary>
public enum MushroomID
{
	None = 0,
	Eatable,
	Poison
}
