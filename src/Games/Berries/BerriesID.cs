/*
 * Berry kinds, with None as 0, so a default value names no berry.
 */
namespace Games.Berries
{
	public enum BerriesID
	{
		None = 0,
		Red,
		Blue,
		Raspberry
	}
}
