/// <summary>
/// Picnic effect object identified by LevelId that can be switched active or inactive.
/// </summary>
public interface IPicnicLevelEffectObject
{
	LevelId ID { get; }
	void SetActive(bool active);
}
