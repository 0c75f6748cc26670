/*
 * Horizontal alignment choices for a table cell: left, center or right.
 */
namespace Docu_Generator.Common.Enums
{
    public enum CellAlignment
    {
        Left,
        Center,
        Right
    }
}
