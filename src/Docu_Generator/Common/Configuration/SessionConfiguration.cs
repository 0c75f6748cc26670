namespace Docu_Generator.Common.Configuration {
	/// <summary>
	/// The settings of the running session.
	/// </summary>
	public sealed class SessionConfiguration {
		#region Singleton

		private static readonly object SyncRoot = new object();

		private static volatile SessionConfiguration instance;

		private SessionConfiguration() {
		}

		public static SessionConfiguration Instance {
			get {
				if (instance == null) {
					lock (SyncRoot) {
						if (instance == null) {
							instance = new SessionConfiguration();
						}
					}
				}

				return instance;
			}
		}

		#endregion

		/// <summary>
		/// The file whose appearance tells AutoCloseMonitor to raise Close.
		/// </summary>
		public string AutoCloseFilePath { get; set; }
	}
}
