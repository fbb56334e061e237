/*
 * Converts ints and floats to and from short Base64 strings of their four raw bytes, dropping the
 * padding on encode and restoring it on decode.
 */
using System;
using System.Text;

public static class IntExtensions
{
	public static string EncryptToBase64(this int value)
	{
		// Four bytes always encode to eight characters ending in "==", so the result is six
		// characters.
		return Convert.ToBase64String(BitConverter.GetBytes(value)).Replace("==", string.Empty);
	}

	public static string EncryptToBase64(this float value)
	{
		return Convert.ToBase64String(BitConverter.GetBytes(value)).Replace("==", string.Empty);
	}

	public static int DecryptFromBase64ToInt(this string value)
	{
		return BitConverter.ToInt32(Convert.FromBase64String(value + "=="), 0);
	}

	public static float DecryptFromBase64ToFloat(this string value)
	{
		return BitConverter.ToSingle(Convert.FromBase64String(value + "=="), 0);
	}
}
