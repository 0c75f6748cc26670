/*
 * Wraps an Open XML word-processing package, created from a template or empty in memory, and fills
 * it with tabular data whose cells are text or image files. Callers either find a marker cell with
 * GetTable and then expand that row with InsertIntoTable, or choose a paragraph with
 * SetInsertPoint and have InsertTable build a new table in its place. Both paths turn each cell
 * value into a run through BuildRun, which embeds images scaled to fit the target cell width and
 * counts them in screenshotCount. That count is shared across calls and drives the unlicensed
 * cut-off in InsertIntoTable. Save writes a copy, and Dispose closes the package.
 */
namespace Docu_Generator.Common {
#region Using Directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

using Docu_Generator.Common.Configuration;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Common.Licensing;
using Docu_Generator.Localization;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using GraphicData = DocumentFormat.OpenXml.Drawing.GraphicData;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PALevel = PACE.Common.Logging.LogLevel;
using PALogger = PACE.Common.Logging.Logger;
#endregion

	public class WordXDocument : IDocument {
#region Constants
		/// <summary>
		/// English Metric Units per inch, the unit of DrawingML extents; 1440 dxa (twentieths of a
		/// point) make one inch.
		/// </summary>
		private const int EMUS_PER_INCH = 914400;
		/// <summary>
		/// Fallback left and right paragraph indent, in dxa, subtracted from a cell width when the
		/// paragraph defines none.
		/// </summary>
		private const int DEFAULT_TABLE_INDENT_DXA = 175;
		/// <summary>
		/// Image width cap, about 3.83 inches, used when the target cell width is not known in dxa.
		/// </summary>
		private const long DEFAULT_MAX_WIDTH_EMUS = 3500000L;
#endregion
#region Class Variables
		/// <summary>
		/// Owned package; every method works on its main document part, and Dispose releases it.
		/// </summary>
		private WordprocessingDocument wordDocument;
		/// <summary>
		/// Set by SetInsertPoint; InsertTable puts its table before this paragraph and removes it.
		/// </summary>
		private Paragraph paragraphToReplace;
		/// <summary>
		/// Images embedded so far by BuildRun on this instance, across all calls.
		/// </summary>
		private int screenshotCount;
#endregion

#region Constructor
		public WordXDocument(string templatePath) {
			if (string.IsNullOrEmpty(templatePath)) {
				// With no template, an empty in-memory package gets a main part with an empty body
				// so later Body accesses work.
				this.wordDocument = WordprocessingDocument.Create(new MemoryStream(), WordprocessingDocumentType.Document);
				this.wordDocument.AddMainDocumentPart();
				this.wordDocument.MainDocumentPart.Document = new Document {
					Body = new Body()
				};
			} else {
				this.wordDocument = WordprocessingDocument.CreateFromTemplate(templatePath);
			}
		}

#endregion

#region Public Methods

		public bool ContainsText(string searchText) {
			// Case-insensitive search in the current culture over the concatenated text of the
			// whole body, so a match can span runs and table cells.
			return this.wordDocument.MainDocumentPart.Document.Body.InnerText.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0;
		}

		public void Dispose() {
			this.wordDocument.Dispose();
		}

		// This method finds the table marked by the Scr tag. 
		// Return values is the indexes of Table, Row and Cell containing the Scr tag
		// The return value is false if no tag was found 
		public bool GetTable(ref TableInsertPosition position) {
			PALogger.Log(PALevel.Trace, "<WordXDocument> GetTable invoked.");

			int tableCounter = 0;
			int rowCounter = 0;
			int cellCounter = 0;

			// Tables are numbered in document order over all descendants, nested ones included,
			// while rows and cells are counted only as direct children; the counters reset per
			// table and per row, so the returned indices are positions within their parent.
			foreach (Table table in this.wordDocument.MainDocumentPart.Document.Descendants<Table>()) {
				rowCounter = 0;
				foreach (TableRow row in table.Elements<TableRow>()) {
					cellCounter = 0;
					foreach (TableCell cell in row.Elements<TableCell>()) {
						if (cell.InnerText.IndexOf(GeneralConfiguration.ScrMark, StringComparison.CurrentCultureIgnoreCase) >= 0) {
							position.TableIndex = tableCounter;
							position.RowIndex = rowCounter;
							position.CellIndex = cellCounter;
							return true;
						}

						++cellCounter;
					}

					++rowCounter;
				}

				++tableCounter;
			}

			return false;
		}

		public void InsertIntoTable(TableInsertPosition position, List<Column> columns, List<Cell[]> rowsModel) {
			PALogger.Log(PALevel.Trace, "<WordXDocument> InsertIntoTable invoked.");

			// Looks up the marked row again by the indices from GetTable; this row is the template
			// for every generated row and is removed at the end.
			TableRow rowTemplate = this.wordDocument.MainDocumentPart.Document
				.Descendants<Table>().ToList()[position.TableIndex]
				.Descendants<TableRow>().ToList()[position.RowIndex];

			// Example: a 4-cell row tagged in cell 1 gives cellsToErase 3; with 5 columns
			// modelContentCount is 3, so the first three values go into the tag cell and the other
			// two fill cells 2 and 3.
			var cellsToErase = rowTemplate.Elements<TableCell>().Count() - position.CellIndex;
			var modelContentCount = columns.Count() - cellsToErase + 1; //+1 because we still have tag cell

			foreach (var model in rowsModel) {
				var target = position.CellIndex;
				// Each model row is a deep clone inserted before the template, so the output rows
				// keep model order.
				var newRow = rowTemplate.CloneNode(true);

				// Once four images have been embedded without a license, the clone is emptied of
				// runs and receives the limit message and a purchase link, and the loop stops. The
				// count is checked before the row is built, so the row that crosses the limit is
				// still written in full.
				if (!TordadexLicense.Details.IsLicensed && this.screenshotCount >= 4) {
					newRow.Elements<TableCell>()
						  .SelectMany(c => c.Elements<Paragraph>())
						  .ToList()
						  .ForEach(p => p.RemoveAllChildren<Run>());

					// With at most two cells from the tag onward, the message goes into the tag
					// cell; otherwise it goes into the cell after it.
					var lastImageCell = newRow.Elements<TableCell>().ElementAt(cellsToErase <= 2 ? target : ++target);
					lastImageCell.RemoveAllChildren<Paragraph>();
					lastImageCell.Append(
						new Paragraph(
							new Run(
								new Text(String.Format(TranslationManager.Instance["License.ScreenshotMessage"], 4)))));

					// External relationship for the purchase URI; its id links the hyperlink
					// element below.
					HyperlinkRelationship hr = this.wordDocument.MainDocumentPart.AddHyperlinkRelationship(new Uri(GeneralConfiguration.PurchaseLink), true);
					lastImageCell.Append(
						new Paragraph(
							new Hyperlink(
								new ProofError() {
									Type = ProofingErrorValues.GrammarStart
								},
								new Run(
									new RunProperties(
										new RunStyle() {
											Val = "Hyperlink"
										},
										new Color() {
											ThemeColor = ThemeColorValues.Hyperlink
										}),
									new Text(TranslationManager.Instance["License.PurchaseLinkText"]) {
										Space = SpaceProcessingModeValues.Preserve
									})) {
								History = true,
								Id = hr.Id
							}));

					rowTemplate.InsertBeforeSelf(newRow);
					break;
				} else {
					// target walks right from the tag cell, and each later model value advances it
					// by one cell.
					var tagCell = newRow.Elements<TableCell>().ElementAt(target++);
					var para = tagCell.Elements<Paragraph>().First();

					para.RemoveAllChildren<Run>();
					// Indentation values are strings; a missing one converts to 0 and takes the
					// default, so a 5000-dxa cell with no indent leaves 4650 dxa for images.
					var marginLeftDxa = Convert.ToInt64(para.ParagraphProperties?.Indentation?.Left);
					if (marginLeftDxa == 0) {
						marginLeftDxa = DEFAULT_TABLE_INDENT_DXA;
					}

					var marginRightDxa = Convert.ToInt64(para.ParagraphProperties?.Indentation?.Right);
					if (marginRightDxa == 0) {
						marginRightDxa = DEFAULT_TABLE_INDENT_DXA;
					}

					// Stays null unless the cell width is given in dxa; when it is null, BuildRun
					// falls back to DEFAULT_MAX_WIDTH_EMUS.
					long? availWidthDxa = null;
					if (tagCell.TableCellProperties != null && tagCell.TableCellProperties.TableCellWidth.Type != null
						&& tagCell.TableCellProperties.TableCellWidth.Type.Value == TableWidthUnitValues.Dxa) {
						availWidthDxa = Convert.ToInt64(tagCell.TableCellProperties.TableCellWidth.Width) - marginLeftDxa - marginRightDxa;
					}

					foreach (var cellModel in model.Take(modelContentCount)) {
						para.Append(BuildRun(cellModel, availWidthDxa));
					}

					// Values beyond modelContentCount each get their own following cell, one run
					// per cell.
					foreach (var cellModel in model.Skip(modelContentCount)) {
						tagCell = newRow.Elements<TableCell>().ElementAt(target++);
						para = tagCell.Elements<Paragraph>().First();

						para.RemoveAllChildren<Run>();
						marginLeftDxa = Convert.ToInt64(para.ParagraphProperties?.Indentation?.Left);
						if (marginLeftDxa == 0) {
							marginLeftDxa = DEFAULT_TABLE_INDENT_DXA;
						}

						marginRightDxa = Convert.ToInt64(para.ParagraphProperties?.Indentation?.Right);
						if (marginRightDxa == 0) {
							marginRightDxa = DEFAULT_TABLE_INDENT_DXA;
						}

						// availWidthDxa is not reset here, so a cell whose width is not in dxa
						// keeps the value of the previous cell.
						if (tagCell.TableCellProperties != null && tagCell.TableCellProperties.TableCellWidth.Type != null
							&& tagCell.TableCellProperties.TableCellWidth.Type.Value == TableWidthUnitValues.Dxa) {
							availWidthDxa = Convert.ToInt64(tagCell.TableCellProperties.TableCellWidth.Width) - marginLeftDxa - marginRightDxa;
						}

						para.Append(BuildRun(cellModel, availWidthDxa));
					}

					rowTemplate.InsertBeforeSelf(newRow);
				}

			}

			// Removing the template leaves only the generated rows; after the license break, only
			// the rows written so far remain.
			rowTemplate.Remove();
		}

		public bool InsertTable(List<Column> columns, List<Cell[]> rowsModel) {
			try {
				Table table = new Table();
				// Thick inside vertical borders separate the columns; no other borders are set.
				table.AppendChild(new TableProperties(
					new TableBorders(
						new InsideVerticalBorder() { Val = new EnumValue<BorderValues>(BorderValues.Thick), Size = 5 })));

				TableRow tblHeaderRow = new TableRow();
				foreach (var column in columns) {
					tblHeaderRow.Append(
						new TableCell(new Paragraph(new Run(new Text(column.Caption)))) {
							// column.Width is written as a dxa width for the header cell.
							TableCellProperties = new TableCellProperties {
								TableCellWidth = new TableCellWidth {
									Type = TableWidthUnitValues.Dxa,
									Width = column.Width.ToString()
								}
							}
						}
					);
				}

				table.Append(tblHeaderRow);
				foreach (var modelRow in rowsModel) {
					var tableRow = new TableRow();
					foreach (var model in modelRow) {
						// No width is passed, so images here are capped at DEFAULT_MAX_WIDTH_EMUS.
						tableRow.Append(new TableCell(new Paragraph(BuildRun(model))));
					}

					table.Append(tableRow);
				}

				// Replaces the chosen paragraph with the table, or appends the table to the end of
				// the body when no insert point was set.
				if (this.paragraphToReplace != null) {
					this.paragraphToReplace.InsertBeforeSelf(table);
					this.paragraphToReplace.Remove();
				} else {
					this.wordDocument.MainDocumentPart.Document.Body.Append(table);
				}

				return true;
			} catch (Exception ex) {
				PALogger.Log(PALevel.Error, ex, ex.Message);

				return false;
			}
		}

		public bool IsWriteProtected() {
			return false;
		}

		public void Save(string path) {
			// SaveAs writes a copy to path and returns it open; disposing it closes that copy
			// while this document stays usable.
			this.wordDocument.SaveAs(path).Dispose();
		}

		public void SetInsertPoint(string searchText) {
			// Only paragraphs directly under the body are searched, not those inside tables; First
			// throws InvalidOperationException when none contains the text.
			this.paragraphToReplace = this.wordDocument.MainDocumentPart.Document.Body.Elements<Paragraph>().First((Paragraph p) => p.InnerText.IndexOf(searchText, StringComparison.CurrentCultureIgnoreCase) >= 0);
		}

#endregion

#region Private Methods
		private Run BuildRun(Cell cellModel, long? availableWidth = null) {
			if (cellModel.IsImage) {
				// Counted for the license limit checked in InsertIntoTable.
				this.screenshotCount++;
				var imgPart = this.wordDocument.MainDocumentPart.AddImagePart(ImagePartType.Jpeg);

				var img = new BitmapImage();
				using (var srcStream = new FileStream(cellModel.Value, FileMode.Open)) {
					img.BeginInit();
					img.StreamSource = srcStream;
					img.EndInit();

					// Decoding advanced the stream, so it is rewound before FeedData copies the
					// file bytes into the image part.
					srcStream.Seek(0, SeekOrigin.Begin);
					imgPart.FeedData(srcStream);
				}

				// Pixels divided by dots per inch give inches, which are then converted to EMUs:
				// 1920 px at 96 dpi is 20 in, or 18288000 EMUs.
				var width = (long)(img.PixelWidth / img.DpiX * EMUS_PER_INCH);
				var height = (long)(img.PixelHeight / img.DpiY * EMUS_PER_INCH);

				// availableWidth is in dxa; dividing by 72*20=1440 per inch converts it, so 4650
				// dxa becomes 2952750 EMUs.
				var maxWidth = availableWidth == null
					? DEFAULT_MAX_WIDTH_EMUS
					: (long)availableWidth * EMUS_PER_INCH / 72 / 20;
			   
				// Only wider images shrink, and they keep their aspect ratio: 18288000 by 10287000
				// capped at 3500000 gives a height of 1968750.
				if (width > maxWidth) {
					var ratio = (decimal) height * 1.0M / width;
					width = maxWidth;
					height = (long) ((decimal) width * ratio);
				}

				return new Run(new Drawing(
					new DW.Inline(
						new DW.Extent() {
							Cx = width,
							Cy = height
						},
						new DW.EffectExtent() {
							LeftEdge = 0L,
							TopEdge = 0L,
							RightEdge = 0L,
							BottomEdge = 0L
						},
						new DW.DocProperties() {
							Id = 1U,
							Name = cellModel.Value
						},
						new DW.NonVisualGraphicFrameDrawingProperties(
							new A.GraphicFrameLocks() {
								NoChangeAspect = true
							}),
						new A.Graphic(
							new GraphicData(
								new DocumentFormat.OpenXml.Drawing.Pictures.Picture(
								new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureProperties(
									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualDrawingProperties() {
										Id = 0U,
										Name = cellModel.Value + ".jpg"
									},
									new DocumentFormat.OpenXml.Drawing.Pictures.NonVisualPictureDrawingProperties()
								),
								new DocumentFormat.OpenXml.Drawing.Pictures.BlipFill(
									new A.Blip(
										new A.BlipExtensionList(
											new A.BlipExtension() {
												Uri =
													"{28A0092B-C50C-407E-A947-70E740481C1C}"
									}	)
									) {
										// Links the picture to the image part by its relationship
										// id.
										Embed = wordDocument.MainDocumentPart.GetIdOfPart(imgPart),
										CompressionState =
										A.BlipCompressionValues.Print
									},
									new A.Stretch(
										new A.FillRectangle())),
								new DocumentFormat.OpenXml.Drawing.Pictures.ShapeProperties(
									new A.Transform2D(
										new A.Offset() {
											X = 0L,
											Y = 0L
										},
										new A.Extents() {
											Cx = width,
											Cy = height
										}),
									new A.PresetGeometry(
										new A.AdjustValueList()
									) {
										Preset = A.ShapeTypeValues.Rectangle
									}))
							) {
								Uri =
								   "http://schemas.openxmlformats.org/drawingml/2006/picture"
							}
					)
				)
					{
						DistanceFromTop = 0U,
						DistanceFromBottom = 0U,
						DistanceFromLeft = 0U,
						DistanceFromRight = 0U,
					}));
			} else {
				// A text cell becomes a single plain run.
				return new Run(new Text(cellModel.Value));
			}
		}
#endregion
	}
}
