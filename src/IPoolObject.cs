/// <summary>
/// Contract for pooled objects, with a single ReleaseObject call.
/// </summary>
public interface IPoolObject
{
	void ReleaseObject();
}
