/*
 * Picks which file timestamp to use: atime is 0, then mtime and ctime.
 */
namespace Ionic
{
    internal enum WhichTime
    {
        atime = 0,
        mtime,
        ctime
    }
}
