/*
 * Three deflate modes, Store, Fast and Slow, valued 0 to 2.
 */
namespace Ionic.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
