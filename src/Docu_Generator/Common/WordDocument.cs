using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Common.Licensing;
using Docu_Generator.Localization;
using Microsoft.Office.Interop.Word;
using VALVINEX.Common.Logging;
using Application = Microsoft.Office.Interop.Word.Application;
using Table = Microsoft.Office.Interop.Word.Table;

namespace Docu_Generator.Common
{
	/// <summary>
	/// Generator for a Word Document
	/// </summary>
	public partial class WordDocument : IDocument
	{
		/// <summary>
		/// value that specfies <see cref="object"/> is missing
		/// </summary>
		protected static object missing = Missing.Value;

		/// <summary>
		/// Instance of the MS Word Application
		/// </summary>
		private Application application;

		/// <summary>
		/// MS Word Document
		/// </summary>
		protected Document document;

		/// <summary>
		/// Instance of the WordProcessHandler
		/// </summary>
		private WordProcessHandler wordProcessHandler;

		/// <summary>
		/// The current insert-before-point
		/// </summary>
		private Range insertBefore;

		/// <summary>
		/// Initializes a new instance of the <see cref="WordDocument"/> class.
		/// </summary>
		/// <param name="path">The path to the file that should be loaded</param>
		public WordDocument(string path)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> Initializing WordDocument generator");

			// Must run first, because both branches below use application.
			InitializeApplication();

			if (string.IsNullOrEmpty(path))
			{
				document = application.Documents.Add(ref missing, ref missing, ref missing, ref missing);
			}
			else
			{
				var destPath = StorageManager.GetPath(Path.GetFileName(path));

				// The caller's file is copied into storage and only the copy is opened, so edits
				// never touch the source; an existing copy with the same name is overwritten.
				File.Copy(path, destPath, true);

				object filepath = destPath;
				document = application.Documents.Open(ref filepath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
			}

			document.Activate();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WordDocument"/> class.
		/// </summary>
		public WordDocument()
			: this(null)
		{
		}

		/// <summary>
		/// Disposed this instance
		/// </summary>
		public void Dispose()
		{
			Logger.Log(LogLevel.Log, "<WordDocument> Disposing WordDocument generator");

			// Both the close and the quit discard unsaved changes, so Save has to be called before
			// Dispose to keep the output.
			object saveChanges = false;

			document.Close(ref saveChanges, ref missing, ref missing);
			document = null;

			application.Quit(ref saveChanges, ref missing, ref missing);
			application = null;

			// Ends the Word process recorded at startup, if it is still running after Quit.
			wordProcessHandler.Dispose();
		}

		/// <summary>
		/// Returns the position where to insert data
		/// </summary>
		/// <param name="position">The Position to insert to.</param>
		/// <returns>Whether or not the position was found</returns>
		public bool GetTable(ref TableInsertPosition position)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> GetTable invoked.");

			// The table is searched as a whole first, so the cell-by-cell search only runs on
			// tables that contain the marker. The first matching cell wins, scanning tables, rows
			// and cells in order with Word's 1-based indexes; position is written only on a match.
			object findText = GeneralConfiguration.ScrMark;

			for (var tableIndex = 1; tableIndex <= document.Tables.Count; tableIndex++)
			{
				Table table = document.Tables[tableIndex];

				Range myRange = table.Range;
				myRange.Find.ClearFormatting();
				try
				{
					if (myRange.Find.Execute(ref findText, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing))
					{
						for (var rowIndex = 1; rowIndex <= table.Rows.Count; rowIndex++)
						{
							for (var cellIndex = 1; cellIndex <= table.Rows[rowIndex].Cells.Count; cellIndex++)
							{
								table.Rows[rowIndex].Cells[cellIndex].Range.Find.ClearFormatting();

								if (table.Rows[rowIndex].Cells[cellIndex].Range.Find.Execute(ref findText, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing))
								{
									position.TableIndex = tableIndex;
									position.RowIndex = rowIndex;
									position.CellIndex = cellIndex;
									return true;
								}
							}
						}
					}
				}
				catch (COMException comex)
				{
					// A failure in one table is logged and the search goes on with the next table.
					Logger.Log(LogLevel.Error, comex, "Can not find in protected area!");
				}
			}

			return false;
		}

		/// <summary>
		/// Checks whether the document has text or not
		/// </summary>
		/// <param name="text">The text to search for in the document</param>
		/// <returns>
		///   <c>true</c> if the document contains the specified text; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsText(string text)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> ContainsText invoked; text={0}", text);

			object findText = text;

			document.Content.Find.ClearFormatting();
			try
			{
				return document.Content.Find.Execute(ref findText, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
			}
			catch (COMException comex)
			{
				Logger.Log(LogLevel.Error, comex, "Can not find in protected area.");
				// A protected area is reported as not found.
				return false;
			}
		}

		/// <summary>
		/// Appends a new table to the document with the given data
		/// </summary>
		/// <param name="position">The current position</param>
		/// <param name="columns">The column names</param>
		/// <param name="cells">The data to append</param>
		public void InsertIntoTable(TableInsertPosition position, List<Column> columns, List<Cell[]> cells)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> InsertIntoTable invoked.");

			// Must run before FillTable, which writes into the rows this adds.
			var columnCount = PrepareTable(position, cells);
			FillTable(document.Tables[position.TableIndex], columns, cells, position.RowIndex, position.CellIndex, columnCount);
		}

		/// <summary>
		/// Write a new paragaph to the end of the document
		/// </summary>
		/// <param name="text">The text to add</param>
		public void WriteHeader(string text)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> WriteHeader invoked; text={0}", text);

			WriteParagraph(text, "Heading 1");
		}

		/// <summary>
		/// Inserts the picture.
		/// </summary>
		/// <param name="imagePath">The image path.</param>
		public void InsertPicture(string imagePath)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> InsertPicture invoked; imagePath={0}", imagePath);

			// The picture is embedded rather than linked, so the document does not need the image
			// file later.
			object linkToFile = false;
			object saveWithDocument = true;

			Paragraph paragraph = CreateParagraph();
			paragraph.Range.InlineShapes.AddPicture(imagePath, ref linkToFile, ref saveWithDocument, ref missing);
			paragraph.Range.InsertParagraphAfter();
		}

		/// <summary>
		/// Checks if the write protection is set
		/// </summary>
		/// <returns>
		/// Whether or not write protection is set
		/// </returns>
		public bool IsWriteProtected()
		{
			// Probes for write protection by adding and deleting a 1x1 table in a new paragraph;
			// any exception counts as protected.
			Paragraph paragraph = CreateParagraph();

			try
			{
				document.Tables.Add(paragraph.Range, 1, 1, ref missing, ref missing).Delete();
			}
			catch (System.Exception)
			{
				return true;
			}

			paragraph.Range.Delete(ref missing, ref missing);
			return false;
		}

		/// <summary>
		/// Saves as the specified path.
		/// </summary>
		/// <param name="path">The path.</param>
		public virtual void Save(string path)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> Save invoked; path={0}", path);

			// The format is fixed to wdFormatDocument whatever extension path has.
			object format = WdSaveFormat.wdFormatDocument;
			object savePath = path;
			document.SaveAs(ref savePath, ref format, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
		}

		/// <summary>
		/// Writes the paragraph.
		/// </summary>
		/// <param name="text">The text.</param>
		public void WriteParagraph(string text)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> WriteParagraph invoked; text={0}", text);

			WriteParagraph(text, null);
		}

		/// <summary>
		/// Sets the insert point.
		/// </summary>
		/// <param name="searchName">The search name.</param>
		public void SetInsertPoint(string searchName)
		{
			object pattern = searchName;
			for (var i = 1; i <= document.Paragraphs.Count; i++)
			{
				document.Paragraphs[i].Range.Find.ClearFormatting();
				if (document.Paragraphs[i].Range.Find.Execute(ref pattern, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing))
				{
					// The marker paragraph's text is cleared so the search name does not appear in
					// the output. Only the first match is used, and insertBefore is unchanged when
					// nothing matches.
					document.Paragraphs[i].Range.Text = string.Empty;

					insertBefore = document.Paragraphs[i].Range;
					break;
				}
			}
		}

		/// <summary>
		/// Prepares the table.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="cells">The cells.</param>
		/// <returns>The cellcount</returns>
		private int PrepareTable(TableInsertPosition position, List<Cell[]> cells)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> PrepareTable invoked.");

			Table table = document.Tables[position.TableIndex];

			// empty value row
			table.Rows[position.RowIndex].Cells[position.CellIndex].Range.Text = string.Empty;

			// Adds cells.Count - 1 rows above the marker row, so 3 data rows give 2 new rows plus
			// the marker row. An empty list adds none.
			for (var i = 0; i < cells.Count - 1; i++)
			{
				object beforeRow = table.Rows[position.RowIndex];
				table.Rows.Add(ref beforeRow);
			}

			// Columns from the marker cell to the right edge: 5 columns with the marker in cell 3
			// give 5 - 2 = 3.
			return table.Columns.Count - (position.CellIndex - 1);
		}

		/// <summary>
		/// Fills the table header.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="columns">The column names</param>
		private void FillTableHeader(Table table, List<Column> columns)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> FillTableHeader invoked.");

			for (var i = 0; i < columns.Count; i++)
			{
				Column column = columns[i];
				if (!string.IsNullOrEmpty(column.Caption))
				{
					table.Cell(1, i + 1).Range.Text = column.Caption;
				}

				if (column.Width > 0)
				{
					table.Columns[i + 1].PreferredWidthType = WdPreferredWidthType.wdPreferredWidthPoints;
					table.Columns[i + 1].PreferredWidth = column.Width;
				}
			}
		}

		/// <summary>
		/// Fills the table.
		/// </summary>
		/// <param name="table">The table.</param>
		/// <param name="columns">The column names</param>
		/// <param name="cells">The data.</param>
		/// <param name="rowOffset">The row offset.</param>
		/// <param name="cellOffset">The cell offset.</param>
		/// <param name="columnCount">The number of available columns</param>
		private void FillTable(Table table, List<Column> columns, List<Cell[]> cells, int rowOffset = 2, int cellOffset = 1, int columnCount = 3)
		{
			Logger.Log(LogLevel.Log, "<WordDocument> FillTable invoked.");

			var imgCount = 0;

			for (var i = 0; i < cells.Count; i++)
			{
				var cellRow = cells[i];

				//// add license note after 4 screenshots
				if (!TordadexLicense.Details.IsLicensed && imgCount >= 4)
				{
					int insertColumnCount = 1;
					// With one usable column the note goes into the marker column; otherwise it
					// goes one column to the right of it.
					switch (columnCount)
					{
						case 1:
							insertColumnCount = 0;
							break;
						case 2:
							insertColumnCount = 1;
							break;
					}

					object cellRange = table.Cell(i + rowOffset, insertColumnCount + cellOffset).Range;
					Paragraph cellParagraph = document.Paragraphs.Add(ref cellRange);
					Table licenseformatTable = document.Tables.Add(cellParagraph.Range, 2, 1, ref missing, ref missing);
					licenseformatTable.Borders[WdBorderType.wdBorderLeft].Visible = false;
					licenseformatTable.Borders[WdBorderType.wdBorderRight].Visible = false;
					licenseformatTable.Borders[WdBorderType.wdBorderVertical].Visible = false;
					licenseformatTable.Borders[WdBorderType.wdBorderBottom].Visible = false;
					licenseformatTable.Borders[WdBorderType.wdBorderTop].Visible = false;
					licenseformatTable.Borders[WdBorderType.wdBorderHorizontal].Visible = false;
					licenseformatTable.Rows.HeightRule = WdRowHeightRule.wdRowHeightAtLeast;
					licenseformatTable.Range.ParagraphFormat.SpaceBefore = 0;
					licenseformatTable.Range.ParagraphFormat.SpaceAfter = 0;
					licenseformatTable.Cell(1, 1).Range.Font.Color = WdColor.wdColorRed;
					// The 4 passed here is the same limit as in the check above; change both
					// together.
					licenseformatTable.Cell(1, 1).Range.Text = string.Format(TranslationManager.Instance["License.ScreenshotMessage"], 4);
					object link = GeneralConfiguration.PurchaseLink;
					object linkText = TranslationManager.Instance["License.PurchaseLinkText"];

					licenseformatTable.Cell(2, 1).Range.Hyperlinks.Add(licenseformatTable.Cell(2, 1).Range, ref link, ref missing, ref missing, ref linkText, ref missing);
					return;
				}

				for (var j = 0; j < columns.Count; j++)
				{
					var absoluteJ = j;

					// Maps data columns onto usable columns. With 1 column, every data column goes
					// into the marker cell. With 2, data columns 0 and 1 share the first cell and
					// all later ones share the second, so j = 3 gives 1. With 3 or more, column j
					// goes to cell j.
					switch (columnCount)
					{
						case 1:
							absoluteJ = 0;
							break;
						case 2:
							absoluteJ = j == 1 ? 0 : j == 0 ? 0 : 1;
							break;
					}

					Range valueRange = table.Cell(i + rowOffset, absoluteJ + cellOffset).Range;
					valueRange.ParagraphFormat.Alignment = columns[j].Alignment;

					// cellRow needs at least columns.Count entries.
					var cell = cellRow[j];

					if (cell.IsImage)
					{
						object linkToFile = false;
						object saveWithDocument = true;

						// Word cell text ends in "\r\a"; these are stripped so the existing text
						// can be put back in front of the picture after the range is cleared.
						var placeholder = valueRange.Text.Trim('\r', '\a');

						valueRange.Text = string.Empty;

						valueRange.InlineShapes.AddPicture(cell.Value, ref linkToFile, ref saveWithDocument, ref missing);
						valueRange.InsertBefore(placeholder);
						imgCount += 1;
					}
					else
					{
						string cellValue = cell.Value;
						if (cell.TextValues != null && j == columns.Count - 1)
						{
							// "\v" is a manual line break in Word.
							cellValue = $"{cell.Value}\v";
						}

						// The first data column replaces the cell text. Later columns that share a
						// cell are appended after a space.
						if (j == 0)
						{
							valueRange.Text = cellValue;
						}
						else
						{
							// RTF goes through the clipboard so Word renders the formatting
							// instead of showing the markup; this replaces the clipboard contents.
							if (cellValue.StartsWith(@"{\rtf"))
							{
								Clipboard.Clear();
								Clipboard.SetText(cellValue, TextDataFormat.Rtf);
								valueRange.Paste();
							}
							else
							{
								valueRange.InsertAfter(" " + cellValue);
							}
						}

						if (cell.TextValues != null && j == columns.Count - 1 && cell.TextValues.Count() > 0)
						{
							var rowCount = cell.TextValues.Count();

							// Nested table layout: row 1 holds the value, row 2 the header, and
							// the text values follow it. For example, 3 values give 5 rows, with
							// the values in rows 3 to 5.
							Table valueTable = document.Tables.Add(valueRange, rowCount + 2, 1, ref missing, ref missing);
							valueTable.Borders[WdBorderType.wdBorderLeft].Visible = true;
							valueTable.Borders[WdBorderType.wdBorderRight].Visible = true;
							valueTable.Borders[WdBorderType.wdBorderVertical].Visible = true;
							valueTable.Borders[WdBorderType.wdBorderBottom].Visible = true;
							valueTable.Borders[WdBorderType.wdBorderTop].Visible = true;
							valueTable.Borders[WdBorderType.wdBorderHorizontal].Visible = true;
							valueTable.Rows.HeightRule = WdRowHeightRule.wdRowHeightAtLeast;
							valueTable.Range.ParagraphFormat.SpaceBefore = 0;
							valueTable.Range.ParagraphFormat.SpaceAfter = 0;
							valueTable.Cell(1, 1).Range.Text = cellValue;
							valueTable.Cell(1, 1).Borders[WdBorderType.wdBorderBottom].Visible = false;
							valueTable.Cell(1, 1).Borders[WdBorderType.wdBorderHorizontal].Visible = false;
							valueTable.Cell(1, 1).Borders[WdBorderType.wdBorderTop].Visible = false;
							valueTable.Cell(1, 1).VerticalAlignment = WdCellVerticalAlignment.wdCellAlignVerticalTop;
							valueTable.Cell(2, 1).Range.Text = TranslationManager.Instance["WordDocument.TextValuesHeader"];
							valueTable.Cell(2, 1).Range.Bold = 1;

							for (var valueTableRow = 2; valueTableRow <= rowCount + 1; valueTableRow++)
							{
								// The loop variable runs from 2 to rowCount + 1, so the first
								// value (index 0) lands in row 3.
								valueTable.Cell(valueTableRow + 1, 1).Range.Text = cell.TextValues[valueTableRow - 2];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates the paragraph.
		/// </summary>
		/// <returns>The paragraph</returns>
		private Paragraph CreateParagraph()
		{
			Logger.Log(LogLevel.Log, "<WordDocument> CreateParagraph invoked.");

			// Without a point from SetInsertPoint, Word appends at the end of the document; with
			// one, new paragraphs go before the stored range.
			object endOfDoc = insertBefore ?? missing;
			return document.Paragraphs.Add(ref endOfDoc);
		}

		/// <summary>
		/// Initializes the application.
		/// </summary>
		private void InitializeApplication()
		{
			Logger.Log(LogLevel.Log, "<WordDocument> InitializeApplication invoked.");

			// Word processes are listed before and after creating the application so the handler
			// can tell which process this instance started.
			wordProcessHandler = new WordProcessHandler();
			wordProcessHandler.StartCreation();
			application = new ApplicationClass();
			wordProcessHandler.OnWordCreated();

			application.Visible = false;
		}
	}
}
