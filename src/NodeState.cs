/// <summary>
/// Three node states valued 0 to 2: InActive, Fill and Usable.
/// </summary>
public enum NodeState
{
	InActive,
	Fill,
	Usable
}
