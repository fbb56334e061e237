/// <summary>
/// A catalogue of values by key: Filling loads them, GetObject finds one.
/// </summary>
public abstract class AbstractFactory<TValue, TKey>
{
    protected abstract void Filling();

    public abstract TValue GetObject(TKey key);

    /// <summary>
    /// The value for the key as T, or null when it is missing or of another type.
    /// </summary>
    public T GetObject<T>(TKey key) where T : class, TValue
    {
        return GetObject(key) as T;
    }
}
