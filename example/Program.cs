/*
 * Draws three placeholder screenshots and records each one as a step in the shared
 * ScreenshotRepository. It saves those steps to a .dscn package, clears them, and reloads them
 * from that package. A three-column table built from the reloaded items is then written as an
 * MHTML report and an HTML report, each from the optional template. The repository and the storage
 * cache are static state shared across these calls, so the order of clearing, saving and loading
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Docu_Generator.Common;
using Docu_Generator.Common.Interfaces;
using Docu_Generator.Common.Model;

namespace Docu_Generator.Example
{
    /// <summary>
    /// Records three drawn screenshots as steps, keeps them in a .dscn package and writes an HTML and an MHTML report of them.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // With no output folder, Main prints usage and exits with code 1.
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Docu_Generator.Example.exe <output folder> [HTML template]");
                return 1;
            }

            string outputFolder = Path.GetFullPath(args[0]);
            string template = args.Length > 1 ? args[1] : null;
            Directory.CreateDirectory(outputFolder);
            StorageManager.ClearCache();

            for (int step = 1; step <= 3; step++)
            {
                // The bitmap, graphics and font are disposed at the end of each iteration. The
                // item keeps only the path that StorageManager.GetPath returns, not the bitmap.
                using (var screenshot = new Bitmap(400, 200))
                using (var graphics = Graphics.FromImage(screenshot))
                using (var font = new Font(FontFamily.GenericSansSerif, 20))
                {
                    graphics.Clear(Color.LightSteelBlue);
                    graphics.DrawString("Screenshot of step " + step, font, Brushes.Black, 20, 80);

                    ScreenshotRepository.Instance.Add(new ScreenshotItem
                    {
                        Source = StorageManager.GetPath(ImageManager.SaveImage(screenshot)),
                        WindowTitle = "Example window",
                        ButtonTitle = "Button " + step,
                        CreatedDate = DateTime.Now
                    });
                }
            }

            string dscnPath = Path.Combine(outputFolder, "steps.dscn");
            DscnPackageManager.SaveDscnPackage(dscnPath);
            // Clearing and then loading means the rows below come from what the package restores,
            // not from the items added in the loop.
            ScreenshotRepository.Instance.Clear();
            DscnPackageManager.LoadDscnPackage(dscnPath);
            Console.WriteLine(dscnPath);

            var columns = new List<Column>
            {
                new Column { Caption = "Step" },
                new Column { Caption = "Screenshot" },
                new Column { Caption = "Description" }
            };
            var rows = new List<Cell[]>();
            foreach (ScreenshotItem item in ScreenshotRepository.Instance.Items)
            {
                // rows.Count + 1 gives 1-based step numbers, so the first row is "1" and the third
                // is "3". The "T" format is the current culture's long time pattern.
                rows.Add(new[]
                {
                    new Cell { Value = (rows.Count + 1).ToString() },
                    new Cell { Value = item.Source, IsImage = true },
                    new Cell { Value = item.WindowTitle + ": " + item.ButtonTitle + " clicked at " + item.CreatedDate.ToString("T") }
                });
            }

            // The MHTML report first: its Save writes report.html and report_screenshots for a while and then deletes them.
            WriteReport(new MhtmlDocument(template, "report"), Path.Combine(outputFolder, "report.mht"), columns, rows);
            WriteReport(new HtmlDocument(template, "report"), Path.Combine(outputFolder, "report.html"), columns, rows);
            return 0;
        }

        private static void WriteReport(IDocument document, string path, List<Column> columns, List<Cell[]> rows)
        {
            using (document)
            {
                var position = new TableInsertPosition();
                // GetTable reports whether the template has a marked table and fills position; if
                // it does, rows go there, otherwise a new table is inserted.
                if (document.GetTable(ref position))
                {
                    document.InsertIntoTable(position, columns, rows);
                }
                else
                {
                    document.InsertTable(columns, rows);
                }

                document.Save(path);
            }

            // The path is printed only after Save has returned and the document has been disposed.
            Console.WriteLine(path);
        }
    }
}
