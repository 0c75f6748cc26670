/*
 * Packs a folder tree into a zip archive and extracts an archive back into a folder, using
 * SharpZipLib streams with an optional password. ZipFiles asks GenerateFileList for every file
 * under the input folder, plus a marker path for each empty leaf folder, and writes one entry per
 * path, named relative to that folder. UnZipFiles walks the archive's entries in order. It skips
 * folder entries, .ini entries and entries that resolve outside the output folder, streams the
 * rest to disk, and can delete the archive afterwards.
 */
using System;
using System.Collections;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;

using PACE.Common.Logging;

namespace Docu_Generator.Common {
	public static class ZipHelper {
		/// <summary>
		/// Zips the files.
		/// </summary>
		/// <param name="inputFolderPath">The input folder path.</param>
		/// <param name="outputPathAndFile">The output path and file.</param>
		/// <param name="password">The password.</param>
		public static void ZipFiles(string inputFolderPath, string outputPathAndFile, string password) {
			var filesList = GenerateFileList(inputFolderPath);
			using (ZipOutputStream fileOutputStream = new ZipOutputStream(File.Create(outputPathAndFile))) {
				if (!string.IsNullOrEmpty(password)) {
					fileOutputStream.Password = password;
				}

				// Level 9 is the strongest Deflate compression.
				fileOutputStream.SetLevel(9);

				foreach (string file in filesList) {
					// The entry name is the path relative to the input folder; CleanName turns
					// backslashes into slashes and drops the leading one, so "C:\in\sub\a.png"
					// under "C:\in" becomes "sub/a.png".
					ZipEntry entry = new ZipEntry(ZipEntry.CleanName(file.Substring(inputFolderPath.Length)));
					fileOutputStream.PutNextEntry(entry);

					// Marker paths ending in "/" become empty directory entries with no data
					// written.
					if (!file.EndsWith("/")) {
						using (var readerFileStream = File.OpenRead(file)) {
							byte[] contentBytes = new byte[readerFileStream.Length];
							readerFileStream.Read(contentBytes, 0, contentBytes.Length);
							fileOutputStream.Write(contentBytes, 0, contentBytes.Length);
						}
					}
				}
				fileOutputStream.Finish();
			}
		}

		/// <summary>
		/// Unzips the files.
		/// </summary>
		/// <param name="zipPathAndFile">The zip path and file.</param>
		/// <param name="outputFolder">The output folder.</param>
		/// <param name="password">The password.</param>
		public static void UnZipFiles(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile) {
			ZipInputStream inputStream = new ZipInputStream(File.OpenRead(zipPathAndFile));

			if (!string.IsNullOrEmpty(password)) {
				inputStream.Password = password;
			}

			ZipEntry zipEntry;
			while ((zipEntry = inputStream.GetNextEntry()) != null) {
				var fileName = Path.GetFileName(zipEntry.Name);
				// create directory 
				if (outputFolder != string.Empty) {
					Directory.CreateDirectory(outputFolder);
				}

				// An empty file name means a directory entry. Any name containing ".ini" in any
				// letter case, such as "Setup.INI", is skipped as well.
				if (!fileName.Equals(string.Empty) && zipEntry.Name.IndexOf(".ini", StringComparison.OrdinalIgnoreCase) < 0) {
					var unZipPathAndFile = outputFolder + "\\" + zipEntry.Name;
					unZipPathAndFile = unZipPathAndFile.Replace(@"\ ", @"\");

					// Both paths are resolved in full, and the base keeps its trailing separator,
					// so a sibling such as "C:\outX" does not count as inside "C:\out". An entry
					// like "..\a.txt" resolves above the folder and is skipped.
					var baseFolderPath = Path.GetFullPath(outputFolder + "\\");
					var fullUnZipPath = Path.GetFullPath(unZipPathAndFile);
					if (!fullUnZipPath.StartsWith(baseFolderPath, StringComparison.OrdinalIgnoreCase)) {
						Logger.Log(LogLevel.Info, "<ZipHelper> Skipping entry outside output folder " + zipEntry.Name);
						continue;
					}

					var path = Path.GetDirectoryName(unZipPathAndFile);
					if (path != null) {
						if (!Directory.Exists(path)) {
							Directory.CreateDirectory(path);
						}

						// unzip file
						FileStream fileStreamWriter = File.Create(unZipPathAndFile);

						int size = 2048;
						byte[] data = new byte[2048];
						// Copies the current entry in 2048-byte chunks; Read returns 0 at the end
						// of that entry, not at the end of the archive.
						while (true) {
							size = inputStream.Read(data, 0, data.Length);
							if (size > 0) {
								fileStreamWriter.Write(data, 0, size);
							}
							else {
								break;
							}
						}

						fileStreamWriter.Close();
					}
				}
			}

			inputStream.Close();

			if (deleteZipFile) {
				Logger.Log(LogLevel.Info, "<ZipHelper> Deleting file " + zipPathAndFile);

				File.Delete(zipPathAndFile);
			}
		}

		/// <summary>
		/// Generates the file list.
		/// </summary>
		/// <param name="dir">The dir.</param>
		private static ArrayList GenerateFileList(string dir) {
			ArrayList fileList = new ArrayList();
			var isEmpty = true;
			foreach (var file in Directory.GetFiles(dir)) {
				fileList.Add(file);
				isEmpty = false;
			}

			// Only a folder with neither files nor subfolders gets a "/" marker, so empty leaf
			// folders survive zipping. Files come before the recursion into subfolders.
			if (isEmpty && Directory.GetDirectories(dir).Length == 0) {
				fileList.Add(dir + @"/");
			}

			foreach (var directory in Directory.GetDirectories(dir)) {
				foreach (var file in GenerateFileList(directory)) {
					fileList.Add(file);
				}
			}

			return fileList;
		}
	}
}
