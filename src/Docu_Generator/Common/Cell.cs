/*
 * One table cell: a text or RTF value, or an image path when IsImage is set, plus optional text
 * values.
 */
namespace Docu_Generator.Common
{
    public class Cell
    {
        public string Value { get; set; }

        public bool IsImage { get; set; }

        public string[] TextValues { get; set; }
    }
}
