/// <summary>
/// Product identifiers. none is 0, and the values count up from tomato at 1 to ketchup at 22.
/// </summary>
public enum ProductId
{
	none = 0,
	tomato,
	cucumber,
	cabbageJar,
	raspberryJar,
	raisin,
	orange,
	banana,
	tea,
	milk,
	carrot,
	appleGreen,
	appleRed,
	appleYellow,
	cheese,
	nuts,
	fruitsDry,
	cabbage,
	candys,
	bread,
	carrotJar,
	beetJat,
	ketchup
}
