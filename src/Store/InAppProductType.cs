/*
 * Kinds of store product, numbered implicitly from zero in declared order.
 */
namespace Store
{
    public enum InAppProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }
}
