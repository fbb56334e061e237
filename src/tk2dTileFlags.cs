using System;

/// <summary>
/// Flags for tiles.
/// </summary>
[Flags]
public enum tk2dTileFlags
{
	None  = 0,
	/// <summary>
	/// These flags use only bits 24 to 26, leaving bits 0 to 23 untouched.
	/// </summary>
	FlipX = 1 << 24,
	FlipY = 1 << 25,
	Rot90 = 1 << 26,
}
