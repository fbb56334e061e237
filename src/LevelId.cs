/// <summary>
/// Level identifiers with explicit, non-contiguous values: Logo is 0, MainMenu is 5, GameRoad is 10
/// and the following members count up to Picnic at 20.
/// </summary>
public enum LevelId
{
	Undefined = -1,
	Logo = 0,
	MainMenu = 5,
	GameRoad = 10,
	GameBasement,
	GameBerries,
	GameFish,
	GameBrushwood,
	GameMushroom,
	GameCaterpillar,
	GameBatterfly,
	GameApple,
	GameTent,
	Picnic
}
