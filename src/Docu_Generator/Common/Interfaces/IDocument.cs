/*
 * Disposable document contract: find text or tables, set an insert point, insert table data, check
 * write protection, save.
 */
using System;
using System.Collections.Generic;

namespace Docu_Generator.Common.Interfaces
{
    public interface IDocument : IDisposable
    {
        void Save(string path);

        void InsertIntoTable(TableInsertPosition position, List<Column> columns, List<Cell[]> cells);

        /// <summary>
        /// Position is passed by ref, so implementations can update the caller's value.
        /// </summary>
        bool GetTable(ref TableInsertPosition position);

        bool ContainsText(string text);

        void SetInsertPoint(string searchName);

        bool InsertTable(List<Column> columns, List<Cell[]> cells);

        bool IsWriteProtected();
    }
}
