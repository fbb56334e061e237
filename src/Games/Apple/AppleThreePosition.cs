/*
 * Two positions, left (0) and right (1), in the apple game namespace.
 */
namespace Games.Apple
{
    public enum AppleThreePosition
    {
        left,
        right
    }
}
