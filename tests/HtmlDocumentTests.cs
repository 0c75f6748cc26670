/*
 * Checks HtmlDocument, which puts report steps into a template's table marked by
 * GeneralConfiguration.ScrMark or, with no template, into a new table in the body. Each report is
 * saved, reloaded with HtmlAgilityPack and checked for its rows, for img sources that point into
 * the report_screenshots folder beside the page, for the copied picture files, and for how RTF and
 * typed values are rendered.
 */
using System.IO;
using System.Linq;

using Docu_Generator.Common.Configuration;

using HtmlAgilityPack;

using Xunit;

namespace Docu_Generator.Common.Tests
{
    public class HtmlDocumentTests
    {
        [Fact]
        public void TemplateGetsTheRowsAtScrMarkAndTheScreenshotsBesideThePage()
        {
            string folder = TestData.NewFolder();
            string template = Path.Combine(folder, "template.html");
            File.WriteAllText(template, "<html><body><p>Intro</p><table><tr><th>Step</th><th>Picture</th><th>Notes</th></tr>" +
                "<tr><td>" + GeneralConfiguration.ScrMark + "</td><td></td><td></td></tr></table></body></html>");
            var rows = TestData.Rows(2);

            using (var document = new HtmlDocument(template, "report"))
            {
                var position = new TableInsertPosition();
                Assert.True(document.GetTable(ref position));
                // Positions count from 1 here: the only table is 1, the marked row follows the
                // header row and so is 2, and the mark is in its first cell, so 1.
                Assert.Equal(new[] { 1, 2, 1 }, new[] { position.TableIndex, position.RowIndex, position.CellIndex });

                document.InsertIntoTable(position, TestData.Columns(), rows);
                document.Save(Path.Combine(folder, "report.html"));
            }

            var saved = Load(Path.Combine(folder, "report.html"));
            Assert.DoesNotContain(GeneralConfiguration.ScrMark, saved.DocumentNode.InnerHtml);
            var tableRows = saved.DocumentNode.SelectNodes("//table/tr");
            // The header row plus two step rows; the marked row itself does not remain as an extra
            // row.
            Assert.Equal(3, tableRows.Count);
            for (int step = 1; step <= 2; step++)
            {
                var cells = tableRows[step].SelectNodes("td");
                string picture = Path.GetFileName(rows[step - 1][1].Value);
                Assert.Equal(step.ToString(), cells[0].InnerText);
                // The src is relative to the saved page, uses a backslash, and names the picture
                // copied into report_screenshots.
                Assert.Equal("report_screenshots\\" + picture, cells[1].SelectSingleNode("img").GetAttributeValue("src", null));
                Assert.Contains("Step " + step + " description", cells[2].InnerText);
                Assert.True(File.Exists(Path.Combine(folder, "report_screenshots", picture)));
            }
        }

        [Fact]
        public void WithoutTemplateInsertTableAppendsATableWithTheCaptionsAsHeader()
        {
            string folder = TestData.NewFolder();
            using (var document = new HtmlDocument(null, "report"))
            {
                var position = new TableInsertPosition();
                // A document without a template has no marked table, so GetTable returns false and
                // InsertTable builds the table instead.
                Assert.False(document.GetTable(ref position));
                Assert.True(document.InsertTable(TestData.Columns(), TestData.Rows(2)));
                document.Save(Path.Combine(folder, "report.html"));
            }

            var table = Load(Path.Combine(folder, "report.html")).DocumentNode.SelectSingleNode("/html/body/table");
            Assert.Equal(new[] { "Step", "Screenshot", "Description" }, table.SelectNodes("tr[1]/th").Select(th => th.InnerText));
            Assert.Equal(3, table.SelectNodes("tr").Count);
            Assert.Equal(2, table.SelectNodes("tr/td/img").Count);
        }

        /// <summary>
        /// In marked rows with fewer than three cells, the step number shares the picture's cell.
        /// The description goes to the last cell, so a single cell holds all three. A leading fixed
        /// cell is repeated in every step row.
        /// </summary>
        [Theory]
        [InlineData("<td>[SCR]</td>", 0, 0)]
        [InlineData("<td>[SCR]</td><td></td>", 0, 1)]
        [InlineData("<td>Fixed</td><td>[SCR]</td><td></td>", 1, 2)]
        public void TemplateWithFewerCellsGetsTheColumnsTogether(string markedRow, int pictureCell, int descriptionCell)
        {
            var tableRows = FillTemplate("<table><tr>" + markedRow + "</tr></table>").SelectNodes("//table/tr");
            Assert.Equal(2, tableRows.Count);
            for (int step = 1; step <= 2; step++)
            {
                var cells = tableRows[step - 1].SelectNodes("td");
                // Each step row keeps the marked row's cell count, which is descriptionCell + 1.
                Assert.Equal(descriptionCell + 1, cells.Count);
                Assert.StartsWith(step.ToString(), cells[pictureCell].InnerText.Trim());
                Assert.NotNull(cells[pictureCell].SelectSingleNode("img"));
                Assert.Contains("Step " + step + " description", cells[descriptionCell].InnerText);
                if (pictureCell > 0)
                {
                    Assert.Equal("Fixed", cells[0].InnerText);
                }
            }
        }

        /// <summary>
        /// The marked table may use thead and tbody, follow another table, stand before a trailing
        /// row, or have a th cell before the mark; the other text must survive each time.
        /// </summary>
        [Theory]
        [InlineData("<table><thead><tr><th>Header</th></tr></thead><tbody><tr></tr><tr><td>[SCR]</td><td></td><td></td></tr></tbody></table>", "Header")]
        [InlineData("<div><table><tr><td>Other</td></tr></table></div><div><table><tr><td>[SCR]</td><td></td><td></td></tr></table></div>", "Other")]
        [InlineData("<table><tr><td>[SCR]</td><td></td><td></td></tr><tr><td>End</td></tr></table>", "End")]
        [InlineData("<table><tr><th>Fixed</th><td>[SCR]</td><td></td><td></td></tr></table>", "Fixed")]
        public void StepsFillTheMarkedRowAndTheRowsJustAfterItWhereverItsTableStands(string body, string keptText)
        {
            var saved = FillTemplate(body);
            // Picks the step rows, whose third td holds the description text from TestData.Rows.
            var stepRows = saved.SelectNodes("//tr[td[3][contains(., 'description')]]");
            Assert.Equal(2, stepRows.Count);
            // Comparing NextSibling means no node, not even whitespace text, lies between the two
            // step rows.
            Assert.Same(stepRows[1], stepRows[0].NextSibling);
            Assert.Contains(keptText, saved.InnerText);
        }

        [Fact]
        public void RtfCellBecomesHtmlAndTypedValuesGetATableWithTheEnglishHeading()
        {
            string folder = TestData.NewFolder();
            var rows = TestData.Rows(2);
            rows[0][2] = new Cell { Value = @"{\rtf1\ansi {\b Bold} text}" };
            // A cell with TextValues is expected to become a nested table headed Entered values
            // with one td per value.
            rows[1][2] = new Cell { Value = "Typed", TextValues = new[] { "alpha", "beta" } };

            using (var document = new HtmlDocument(null, "report"))
            {
                document.InsertTable(TestData.Columns(), rows);
                document.Save(Path.Combine(folder, "report.html"));
            }

            var tableRows = Load(Path.Combine(folder, "report.html")).DocumentNode.SelectNodes("/html/body/table/tr");
            var rtfCell = tableRows[1].SelectNodes("td")[2];
            Assert.DoesNotContain("rtf1", rtfCell.InnerHtml);
            Assert.Equal("Bold", rtfCell.SelectSingleNode(".//strong|.//b").InnerText);
            Assert.Contains("text", rtfCell.InnerText);

            var values = tableRows[2].SelectNodes("td")[2].SelectSingleNode("table");
            Assert.Equal("Entered values", values.SelectSingleNode("tr/th").InnerText);
            Assert.Equal(new[] { "alpha", "beta" }, values.SelectNodes("tr/td").Select(td => td.InnerText));
        }

        /// <summary>
        /// Fills a template made from the body with two steps and returns the root node of the
        /// saved report.
        /// </summary>
        private static HtmlNode FillTemplate(string body)
        {
            string folder = TestData.NewFolder();
            string template = Path.Combine(folder, "template.html");
            File.WriteAllText(template, "<html><body>" + body + "</body></html>");

            using (var document = new HtmlDocument(template, "report"))
            {
                var position = new TableInsertPosition();
                Assert.True(document.GetTable(ref position));
                document.InsertIntoTable(position, TestData.Columns(), TestData.Rows(2));
                document.Save(Path.Combine(folder, "report.html"));
            }

            return Load(Path.Combine(folder, "report.html")).DocumentNode;
        }

        /// <summary>
        /// The full type name avoids a clash with the HtmlDocument under test.
        /// </summary>
        private static HtmlAgilityPack.HtmlDocument Load(string path)
        {
            var document = new HtmlAgilityPack.HtmlDocument();
            document.Load(path);
            return document;
        }
    }
}
