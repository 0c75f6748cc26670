/*
 * Checks WordXDocument with the Open XML SDK. Without a template, Save writes a Word document with
 * an empty body. With a template, it finds the ScrMark cell, searches the text, sets an insert
 * point at a paragraph and saves the template content.
 */
using System.IO;

using Docu_Generator.Common.Configuration;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class WordXDocumentTests
    {
        [Fact]
        public void WithoutTemplateSaveWritesAnEmptyWordDocument()
        {
            string path = Path.Combine(TestData.NewFolder(), "report.docx");
            using (var document = new WordXDocument(null))
            {
                document.Save(path);
            }

            using (var saved = WordprocessingDocument.Open(path, false))
            {
                Assert.Equal(WordprocessingDocumentType.Document, saved.DocumentType);
                Assert.False(saved.MainDocumentPart.Document.Body.HasChildren);
            }
        }

        [Fact]
        public void TemplateMarkTextAndParagraphAreFoundAndSaved()
        {
            string folder = TestData.NewFolder();
            string template = Path.Combine(folder, "template.docx");
            using (var created = WordprocessingDocument.Create(template, WordprocessingDocumentType.Document))
            {
                created.AddMainDocumentPart().Document = new Document(new Body(
                    new Paragraph(new Run(new Text("Introduction of the steps"))),
                    new Table(
                        new TableRow(Cell("Step"), Cell("Picture")),
                        new TableRow(Cell("Intro"), Cell(GeneralConfiguration.ScrMark)))));
            }

            string path = Path.Combine(folder, "report.docx");
            using (var document = new WordXDocument(template))
            {
                var position = new TableInsertPosition();
                Assert.True(document.GetTable(ref position));
                // Positions count from 0 here: the first table, the second row, the second cell.
                Assert.Equal(new[] { 0, 1, 1 }, new[] { position.TableIndex, position.RowIndex, position.CellIndex });
                // The search is expected to ignore case, since "introduction OF" differs in case
                // from the paragraph text.
                Assert.True(document.ContainsText("introduction OF"));
                Assert.False(document.ContainsText("Conclusion"));
                document.SetInsertPoint("Introduction");
                // SetInsertPoint throws InvalidOperationException when no paragraph holds the
                // text.
                Assert.Throws<System.InvalidOperationException>(() => document.SetInsertPoint("Conclusion"));
                document.Save(path);
            }

            using (var saved = WordprocessingDocument.Open(path, false))
            {
                // The mark survives saving because nothing was inserted into the table.
                Assert.Contains(GeneralConfiguration.ScrMark, saved.MainDocumentPart.Document.Body.InnerText);
            }
        }

        /// <summary>
        /// Wraps the text in the paragraph and run that a table cell needs.
        /// </summary>
        private static TableCell Cell(string text)
        {
            return new TableCell(new Paragraph(new Run(new Text(text))));
        }
    }
}
