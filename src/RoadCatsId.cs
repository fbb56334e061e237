/// <summary>
/// Three cat identifiers, Korj, Kompot and Sweety, valued 0 to 2.
/// </summary>
public enum RoadCatsId
{
	Korj,
	Kompot,
	Sweety
}
