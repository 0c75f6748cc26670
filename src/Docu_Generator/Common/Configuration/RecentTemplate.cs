/*
 * Holds one recently used template entry: its path, template kind flag, last access time and
 * default flag.
 */
using System;

namespace Docu_Generator.Common.Configuration {
	public class RecentTemplate {
		public string Path { get; set; }

		public bool IsHtmlTempalte { get; set; }

		public DateTime LastAccessDate { get; set; }
		public bool IsDefault {
			get;
			set;
		}
	}
}
