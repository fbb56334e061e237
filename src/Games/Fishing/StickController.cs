/*
 * An empty BaseObjectInWater subclass that the hook tells apart from fish by its component type.
 */
namespace Games.Fishing {
    public class StickController : BaseObjectInWater {
    }
}
