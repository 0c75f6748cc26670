/*
 * Describes one table column: its caption, its width (used only when positive) and its alignment.
 */
using Docu_Generator.Common.Enums;

namespace Docu_Generator.Common
{
    public class Column
    {
        public CellAlignment Alignment { get; set; }

        public float Width { get; set; }

        public string Caption { get; set; }
    }
}
