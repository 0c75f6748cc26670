namespace Docu_Generator.Common
{
    /// <summary>
    /// The table, row and cell of a template that GetTable found marked by GeneralConfiguration.ScrMark.
    /// </summary>
    public struct TableInsertPosition
    {
        public int TableIndex { get; set; }

        public int RowIndex { get; set; }

        public int CellIndex { get; set; }
    }
}
