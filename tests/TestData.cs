/*
 * Builds the inputs the tests use: pictures drawn with text and saved through ImageManager into
 * StorageManager's folder, fresh temporary folders, and three-column report rows whose middle cell
 * is a picture. Rows calls Screenshot, so each row adds a file to the storage folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Docu_Generator.Common;

using Xunit;

// The tests share StorageManager's folder, the ScreenshotRepository and the AutoCloseMonitor singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Docu_Generator.Common.Tests
{
    /// <summary>
    /// Input that the tests make for themselves: drawn screenshots, report rows and folders.
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// Returns the full path of a 160 by 60 white picture with the text drawn on it; the bitmap
        /// is disposed only after ImageManager has saved it.
        /// </summary>
        public static string Screenshot(string text)
        {
            using (var bitmap = new Bitmap(160, 60))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            {
                graphics.Clear(Color.White);
                graphics.DrawString(text, font, Brushes.Black, 5, 20);
                return StorageManager.GetPath(ImageManager.SaveImage(bitmap));
            }
        }

        /// <summary>
        /// A new GUID-named folder under the temp path keeps each test's files apart.
        /// </summary>
        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "Docu-Generator-Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        public static List<Column> Columns()
        {
            return new List<Column>
            {
                new Column { Caption = "Step" },
                new Column { Caption = "Screenshot" },
                new Column { Caption = "Description" }
            };
        }

        /// <summary>
        /// Step n gets the cells "n", a picture of "Step n" and "Step n description", the text that
        /// the HTML tests search for.
        /// </summary>
        public static List<Cell[]> Rows(int count)
        {
            var rows = new List<Cell[]>();
            for (int step = 1; step <= count; step++)
            {
                rows.Add(new[]
                {
                    new Cell { Value = step.ToString() },
                    new Cell { Value = Screenshot("Step " + step), IsImage = true },
                    new Cell { Value = "Step " + step + " description" }
                });
            }

            return rows;
        }
    }
}
