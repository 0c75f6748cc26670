/*
 * Carries the data captured with one screenshot: image sources, window, process and button
 * details, edit box values, cursor position, click type, source action and an optional annotation
 * text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Docu_Generator.Common.Enums;

namespace Docu_Generator.Common.Model {
	public class ScreenshotItem {
		public string Source { get; set; }

		public string ModifiedSource { get; set; }

		public DateTime CreatedDate { get; set; }

		public string WindowTitle { get; set; }

		public List<string> EditBoxesValues { get; set; }

		public string ProcessName { get; set; }

		public string ButtonTitle { get; set; }

		public bool IsClosed { get; set; }

		public int ProcessId { get; set; }

		public long WindowId { get; set; }

		/// <summary>
		/// A whitespace-only annotation still counts as present, because only null and empty are
		/// excluded.
		/// </summary>
		public bool HasAnnotation => !string.IsNullOrEmpty(Annotation);

		public Point CursorPosition { get; set; }

		public bool IsCursorAvailable { get; set; }

		public ScreenshotSourceAction ScreenshotSourceAction { get; set; }

		public ClickType ItemClickType { get; set; }

		public string Annotation { get; set; }
	}
}
