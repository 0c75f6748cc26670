/*
 * Builds an HTML report, starting either from a template file or from an empty html/head/body
 * skeleton. InsertTable appends a new table at the insert node. InsertIntoTable instead fills an
 * existing template table from the cell holding the screenshot marker, whose position GetTable
 * finds. Image cells become img tags that point into a folder named after the result plus
 * "_screenshots". Save copies the collected image files into that folder beside the output and
 * then writes the HTML.
 */
using HtmlAgilityPack;

using Docu_Generator.Localization;

using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;

using PACE.Common.Logging;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;



namespace Docu_Generator.Common
{
    public class HtmlDocument : IDocument
    {
        #region Fields

        /// <summary>
        /// The rows of a table, also inside thead, tbody or tfoot, and the cells of a row: counted by GetTable and indexed alike.
        /// </summary>
        private const string RowsXPath = "tr|*/tr";
        private const string CellsXPath = "th|td";

        private readonly HtmlAgilityPack.HtmlDocument document;

        private readonly string imagesPath;
        private readonly string resultDocName;

        /// <summary>
        /// Source paths of every image placed in a cell; Save copies each of them into the images
        /// folder.
        /// </summary>
        private readonly List<string> images = new List<string>();

        /// <summary>
        /// Node that new tables are appended to. It is the template's body, the document root if
        /// the template has no body, or the skeleton's body, and SetInsertPoint can move it.
        /// </summary>
        private HtmlNode insertNode;

        #endregion
        #region Ctor

        public HtmlDocument(string template, string resultName)
        {
            this.resultDocName = resultName;
            // Folder name relative to the output's directory, used both in img src attributes and
            // by Save; for example, result "Report" gives "Report_screenshots".
            this.imagesPath = this.resultDocName + "_screenshots";
            this.document = new HtmlAgilityPack.HtmlDocument();
            // Makes SelectNodes return an empty collection instead of null when nothing matches,
            // so the foreach loops below need no null checks.
            this.document.OptionEmptyCollection = true;

            HtmlNode node;

            if (string.IsNullOrEmpty(template) == false && File.Exists(template))
            {
                this.document.Load(template);
                node = this.document.DocumentNode.SelectSingleNode("//body");
                if (node != null)
                {
                    this.insertNode = node;
                }
                else
                {
                    this.insertNode = this.document.DocumentNode;
                }
            }
            else
            {
                HtmlNode htmlNode = HtmlNode.CreateNode("<html></html>");
                HtmlNode headNode = HtmlNode.CreateNode("<head></head>");
                HtmlNode bodyNode = HtmlNode.CreateNode("<body></body>");
                htmlNode.AppendChild(headNode);
                htmlNode.AppendChild(bodyNode);
                this.insertNode = bodyNode;
                this.document.DocumentNode.AppendChild(htmlNode);
            }
        }
        #endregion

        public bool GetTable(ref TableInsertPosition position)
        {
            if (string.IsNullOrEmpty(this.document.DocumentNode.InnerText))
            {
                return false;
            }

            // The counters are 1-based to match the XPath positions used by GetTable(int),
            // GetTableRow and GetRowCell, so the returned position can be passed straight to
            // InsertIntoTable. Tables are counted in document order, nested ones included. For
            // example, the marker in cell 2 of row 3 of the first table gives 1, 3, 2.
            int tableCounter = 1;
            int rowCounter = 1;
            int cellCounter = 1;

            HtmlNodeCollection tables = this.document.DocumentNode.SelectNodes("//table");

            foreach (HtmlNode table in tables)
            {
                rowCounter = 1;

                foreach (HtmlNode row in table.SelectNodes(RowsXPath))
                {
                    cellCounter = 1;

                    foreach (HtmlNode cell in row.SelectNodes(CellsXPath))
                    {
                        if (cell.InnerText.Contains(GeneralConfiguration.ScrMark))
                        {
                            position.TableIndex = tableCounter;
                            position.RowIndex = rowCounter;
                            position.CellIndex = cellCounter;
                            return true;
                        }

                        cellCounter++;
                    }

                    rowCounter++;
                }

                tableCounter++;
            }

            return false;
        }

        public bool ContainsText(string text)
        {
            if (string.IsNullOrEmpty(this.document.DocumentNode.InnerText))
            {
                return false;
            }

            // Each text node is checked on its own, so text split across several nodes by inline
            // markup is not found.
            var textNodes = this.document.DocumentNode.SelectNodes("//text()");

            foreach (HtmlNode node in textNodes)
            {
                if (node.InnerText.Contains(text))
                {
                    return true;
                }
            }
   
            return false;
        }

        public void SetInsertPoint(string searchName)
        {
            if (string.IsNullOrEmpty(this.document.DocumentNode.InnerText))
            {
                return;
            }

            var textNodes = this.document.DocumentNode.SelectNodes("//text()");

            // The loop does not stop at the first hit, so the parent of the last matching text
            // node becomes the insert node. With no match, the insert node stays unchanged.
            foreach (HtmlNode node in textNodes)
            {
                if (node.InnerText.Contains(searchName))
                {
                    this.insertNode = node.ParentNode;
                }
            }
        }

        public bool InsertTable(List<Column> columns, List<Cell[]> cells)
        {
            // FillTable's defaults start data at row 2, below the header row, and give each column
            // its own cell.
            HtmlNode table = this.CreateTable();
            this.FillTableHeader(table, columns);
            this.FillTable(table, columns, cells);
            return true;
        }

        public bool IsWriteProtected()
        {
            return false;
        }

        public void InsertIntoTable(TableInsertPosition position, List<Column> columns, List<Cell[]> cells)
        {
            // PrepareTable must run first. It empties the marker cell, adds one row per entry in
            // cells, and returns how many cells remain from the marker onward, which FillTable
            // uses to fold columns.
            int columnCount = this.PrepareTable(position, cells);
            HtmlNode table = this.GetTable(position.TableIndex);
            this.FillTable(table, columns, cells, position.RowIndex, position.CellIndex, columnCount);
        }

        public virtual void Save(string path)
        {
            var directory = Path.GetDirectoryName(path);
            // The folder is created beside the output file, so the relative img src paths resolve
            // from the saved HTML. Any earlier folder of that name is removed first.
            var imgPath = directory + "\\" + this.imagesPath;

            if (Directory.Exists(imgPath))
            {
                Logger.Log(LogLevel.Debug, "<HtmlDocument> Deleting folder " + imgPath);
                Directory.Delete(imgPath, true);
            }

            Directory.CreateDirectory(imgPath);

            foreach (string image in images)
            {
                string name = Path.GetFileName(image);
                string filePath = Path.Combine(imgPath, name);

                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                    Logger.Log(LogLevel.Debug, "<HtmlDocument> Deleting file " + filePath);
                }

                File.Copy(image, filePath);
            }

            this.document.Save(path, Encoding.UTF8);
        }

        public void Dispose()
        {
        }

        public string GetImagesPath()
        {
            return this.imagesPath;
        }

        private HtmlNode CreateTable()
        {
            HtmlNode table = HtmlNode.CreateNode("<table border=\"1\"></table>");
            // Strips the marker text by rewriting the insert node's inner HTML as a string, which
            // re-parses all of its children before the table is appended.
            this.insertNode.InnerHtml = this.insertNode.InnerHtml.Replace(GeneralConfiguration.ScrMark, string.Empty);
            this.insertNode.AppendChild(table);
            return table;
        }

        private void FillTableHeader(HtmlNode table, IEnumerable<Column> columns)
        {
            string header = "<tr>";
            foreach (var column in columns)
            {
                string hCell = "<th>";
                if (column.Width > 0)
                {
                    hCell = "<th style=\"width: " + column.Width + "px;\" >";
                }

                header += hCell;

                if (string.IsNullOrEmpty(column.Caption) == false)
                {
                    header += column.Caption;
                }

                header += "</th>";
            }

            header += "</tr>";
            table.InnerHtml = header;
        }

        private HtmlNode GetTable(int index)
        {
            string xPath = "(//table)[" + index + "]";
            return this.document.DocumentNode.SelectSingleNode(xPath);
        }

        private HtmlNode GetTableRow(HtmlNode table, int index)
        {
            // The parentheses index the combined, document-ordered row set, so the index matches
            // the counting in GetTable(ref).
            string xPath = "(" + RowsXPath + ")[" + index + "]";
            return table.SelectSingleNode(xPath);
        }

        private HtmlNode GetRowCell(HtmlNode row, int index)
        {
            string xPath = "(" + CellsXPath + ")[" + index + "]";
            return row.SelectSingleNode(xPath);
        }

        private HtmlNode CreateTableRow(HtmlNode table, IEnumerable<Column> columns)
        {
            var rowHtml = columns.Aggregate("<tr>", (current, column) => current + "<td></td>") + "</tr>";
            HtmlNode row = HtmlNode.CreateNode(rowHtml);

            table.AppendChild(row);
            return row;
        }

        /// <summary>
        /// Writes entry i of cells into row rowOffset + i and appends a row with one empty cell per
        /// column when the table has no row there. The target cell index is colOffset + cellOffset
        /// and must exist in that row.
        /// </summary>
        private void FillTable(HtmlNode table, List<Column> columns, List<Cell[]> cells, int rowOffset = 2, int cellOffset = 1, int columnCount = 3)
        {
            for (int index = 0; index < cells.Count; index++)
            {
                var cellRow = cells[index];

                for (int colIndex = 0; colIndex < columns.Count; colIndex++)
                {
                    int colOffset = colIndex;
                    // Folds columns into the cells available from the marker. With 1 cell, every
                    // column goes to it. With 2 cells, columns 0 and 1 go to the first and later
                    // columns to the second. Otherwise each column keeps its own cell. Column 0
                    // replaces the content and later plain values are appended after a space, so
                    // folded columns end up joined in one cell.
                    switch (columnCount)
                    {
                        case 1:
                            colOffset = 0;
                            break;
                        case 2:
                            {
                                switch (colIndex)
                                {
                                    case 1:
                                        colOffset = 0;
                                        break;
                                    case 0:
                                        colOffset = 0;
                                        break;
                                    default:
                                        colOffset = 1;
                                        break;
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    var tableRow = this.GetTableRow(table, index + rowOffset) ?? this.CreateTableRow(table, columns);
                    var tableCell = this.GetRowCell(tableRow, colOffset + cellOffset);

                    if (cellRow[colIndex].IsImage)
                    {
                        // Recorded so that Save copies the file; the img src uses only the file
                        // name inside the images folder.
                        this.images.Add(cellRow[colIndex].Value);

                        // Text already in the cell is kept in front of the image.
                        string txt = tableCell.InnerText.Trim(new[] { '\r', '\a' }); //trim <cr>
                        string fileName = Path.GetFileName(cellRow[colIndex].Value);
                        string imageTag = "<img src=\"" + this.imagesPath + "\\" + fileName + "\" />";

                        tableCell.InnerHtml = txt + imageTag;
                    }
                    else
                    {
                        string insertMarkup = cellRow[colIndex].Value;

                        // When the last column carries text values, a vertical tab is added after
                        // its value, ahead of the nested table built below.
                        if (cellRow[colIndex].TextValues != null && colIndex == columns.Count - 1)
                        {
                            insertMarkup = string.Format("{0}\v", cellRow[colIndex].Value);
                        }

                        // Column 0 replaces the cell's content. A value starting with {\rtf is
                        // converted to HTML and also replaces it. Any other value is appended
                        // after a space.
                        if (colIndex == 0)
                        {
                            tableCell.InnerHtml = insertMarkup;
                        }
                        else if (insertMarkup.StartsWith("{\\rtf"))
                        {
                            tableCell.InnerHtml = MarkupConverter.RtfToHtmlConverter.ConvertRtfToHtml(insertMarkup);
                        }
                        else
                        {
                            tableCell.InnerHtml += " " + insertMarkup;
                        }

                        if (cellRow[colIndex].TextValues != null && colIndex == columns.Count - 1)
                        {
                            // Builds a nested table with a translated header and one row per
                            // value. i runs from 2 to count + 1 and reads index i - 2, so 3 values
                            // give i = 2, 3, 4 and indices 0, 1, 2. An empty array adds no table.
                            int groupCounter = cellRow[colIndex].TextValues.Count();
                            if (groupCounter > 0)
                            {
                                string txtTable = "<table border=1><tr><th>" + TranslationManager.Instance["WordDocument.TextValuesHeader"] + "</th></tr>";
                                for (int i = 2; i <= groupCounter + 1; i++)
                                {
                                    txtTable += "<tr><td>" + cellRow[colIndex].TextValues[i - 2] + "</td></tr>";
                                }

                                tableCell.AppendChild(HtmlAgilityPack.HtmlNode.CreateNode(txtTable));
                            }
                        }
                    }
                }
            }
        }

        private int PrepareTable(TableInsertPosition position, IEnumerable<Cell[]> cells)
        {
            HtmlNode table = this.GetTable(position.TableIndex);
            HtmlNode tableRow = this.GetTableRow(table, position.RowIndex);

            this.GetRowCell(tableRow, position.CellIndex).InnerHtml = string.Empty;

            // The row is cloned after the marker cell is cleared, so the clones carry an empty
            // cell too. With 0 or 1 entries, no row is added.
            for (int i = 0; i < cells.Count() - 1; i++)
            {
                HtmlNode row = tableRow.Clone();
                tableRow.ParentNode.InsertAfter(row, tableRow);
            }

            // Counts the cells from the marker to the end of the row; for example, 4 cells with
            // the marker in cell 2 give 4 - (2 - 1) = 3.
            return tableRow.SelectNodes(CellsXPath).Count - (position.CellIndex - 1);
        }
    }
}
