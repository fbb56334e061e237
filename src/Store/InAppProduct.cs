/*
 * Purchasable product identifiers; the only member is explicitly numbered one.
 */
namespace Store
{
    public enum InAppProduct 
    {
        UnlockAll = 1
    }
}
