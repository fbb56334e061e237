/*
 * Conjunction kinds for combining conditions, with NONE as the zero default.
 */
namespace Ionic
{
    internal enum LogicalConjunction
    {
        NONE,
        AND,
        OR,
        XOR
    }
}
