using System.IO;

namespace Docu_Generator.Common.Configuration {
	/// <summary>
	/// The program's fixed settings.
	/// </summary>
	public static class GeneralConfiguration {
		/// <summary>
		/// The text that a template puts into a table cell to mark where the screenshot rows go.
		/// </summary>
		public const string ScrMark = "[SCR]";

		/// <summary>
		/// The serial key that KeyValidator checks; empty until the program registers one.
		/// </summary>
		public static string SerialKey { get; set; } = string.Empty;

		/// <summary>
		/// The address of the purchase page that an evaluation report links to (a placeholder).
		/// </summary>
		public const string PurchaseLink = "https://www.example.com/docu-generator/purchase";

		/// <summary>
		/// The log file, beside the cache folder StorageManager.Path (which ClearCache deletes).
		/// </summary>
		public static string LoggerPath => Path.Combine(Path.GetTempPath(), "Docu-Generator.log");
	}
}
