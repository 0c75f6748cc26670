/*
 * Manages a working folder named Docu-Generator under the user's temp path, where screenshots and
 * package contents are kept. Errors while creating it are shown in a message box, and cleanup
 * errors are logged rather than thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Docu_Generator.Common.Model;

using PACE.Common.Logging;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Docu_Generator.Common
{
    public class StorageManager
    {
        public static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Docu-Generator");

        public static string GetPath(string fileName)
        {
            EnsureDirectory();
            return System.IO.Path.Combine(Path, fileName);
        }

        public static void EnsureDirectory()
        {
            try
            {
                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


        public static void ClearModifiedImages()
        {
            try
            {
                // Matches the "_modified" names given by ImageManager. If the folder does not
                // exist, GetFiles throws and the error is only logged.
                var files = Directory.GetFiles(Path, "*_modified*", SearchOption.TopDirectoryOnly);

                foreach (var file in files)
                {
                    if (File.Exists(file))
                    {
                        Logger.Log(LogLevel.Debug, "<StorageManager> Deleting file " + file);
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Cannot delete modified file.");
            }
        }

        public static void ClearCache()
        {
            try
            {
                if (Directory.Exists(Path))
                {
                    Logger.Log(LogLevel.Debug, "<StorageManager> Deleting folder " + Path);
                    // Removes the whole working folder and everything in it; GetPath and
                    // EnsureDirectory recreate it on next use.
                    Directory.Delete(Path, true);
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevel.Error, e, "Cannot delete file.");
            }
        }

        public static string SaveFile(Action<string> save, string outputPath)
        {
            // An existing file at outputPath is deleted before save runs, so the callback writes a
            // fresh file; the path is returned unchanged.
            if (File.Exists(outputPath))
            {
                Logger.Log(LogLevel.Debug, "<StorageManager> Deleting file " + outputPath);
                File.Delete(outputPath);
            }

            save(outputPath);
            return outputPath;
        }

        public static T LoadFile<T>(Func<string, T> load, string sourcePath)
        {
            // A missing source skips load and returns default(T), which is null for reference
            // types such as a list.
            if (File.Exists(sourcePath))
            {
                return load(sourcePath);
            }

            return default(T);
        }
    }
}
