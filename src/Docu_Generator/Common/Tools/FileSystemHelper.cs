using System.IO;

using PACE.Common.Logging;

namespace Docu_Generator.Common.Tools {
	public static class FileSystemHelper {
		/// <summary>
		/// Deletes the file safe.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		public static void DeleteFileSafe(string filePath) {
			// A missing file is a silent no-op; nothing is logged or thrown.
			if (File.Exists(filePath)) {
				Logger.Log(LogLevel.Info, "<FileSystemHelper> Deleting file " + filePath);
				File.Delete(filePath);
			}
		}
	}
}
