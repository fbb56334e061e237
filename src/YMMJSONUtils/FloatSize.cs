/*
 * Float width choice for the JSON utilities: Double is 0 and the default, Single is 1.
 */
namespace YMMJSONUtils
{
	public enum FloatSize
	{
		Double,
		Single
	}
}
