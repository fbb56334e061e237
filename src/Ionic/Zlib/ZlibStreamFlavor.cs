/*
 * Stream formats ZLIB, DEFLATE and GZIP, with explicit consecutive values starting at 1950 rather
 * than 0.
 */
namespace Ionic.Zlib
{
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}
