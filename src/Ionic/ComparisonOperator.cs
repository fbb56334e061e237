/*
 * Comparison operators, each tagged with its symbol through a DescriptionAttribute, so code can
 * map between a member and text such as ">=".
 */
namespace Ionic
{
    /// <summary>
    /// The int members run from 0 to 5 in the order they are declared.
    /// </summary>
    internal enum ComparisonOperator : int
    {
        [System.ComponentModel.Description(">")] GreaterThan,
        [System.ComponentModel.Description(">=")] GreaterThanOrEqualTo,
        [System.ComponentModel.Description("<")] LesserThan,
        [System.ComponentModel.Description("<=")] LesserThanOrEqualTo,

        [System.ComponentModel.Description("=")] EqualTo,
        [System.ComponentModel.Description("!=")] NotEqualTo
    }
}
