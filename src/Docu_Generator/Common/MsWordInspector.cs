using System;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using VALVINEX.Common.Logging;

namespace Docu_Generator.Common
{
	/// <summary>
	/// Inspects the system for necessary configuration
	/// </summary>
	public class MsWordInspector
	{
		/// <summary>
		/// volatile so that the unlocked first null check in Instance never sees a reference to a
		/// half-built object.
		/// </summary>
		private static volatile MsWordInspector instance;
		private static readonly object SyncRoot = new object();
		private readonly Version Version2007 = new Version("12.0");

		private MsWordInspector()
		{
		}

		/// <summary>
		/// Gets the single instance of this object
		/// </summary>
		public static MsWordInspector Instance
		{
			get
			{
				if (instance == null)
				{
					lock (SyncRoot)
					{
						// Checked again inside the lock because another thread may have created
						// the instance between the first check and taking the lock.
						if (instance == null)
						{
							instance = new MsWordInspector();
						}
					}
				}

				return instance;
			}
		}

		/// <summary>
		/// Gets a value indicating whether <see cref="Microsoft.Office.Interop.Word"/> is installed.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey("Word.Application");
				return registryKey != null;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the installed <see cref="Microsoft.Office.Interop.Word"/> is Office 2007 or newer.
		/// </summary>
		public bool IsAvailableOlderOffice2007
		{
			get
			{
				Application application = null;
				try
				{
					// This starts a Word instance only to read its version; the finally block
					// quits it on both the success and failure paths.
					application = new ApplicationClass();
					Version version = new Version(application.Version);
					// A version such as "16.0" gives true and "11.0" gives false; any failure
					// above is logged and ends in false.
					return version >= Version2007;
				}
				catch (Exception ex)
				{
					// cannot get office version log it, but do not rethrow because its not injured
					Logger.Log(LogLevel.Error, ex, "Getting office version failed!");
				}
				finally
				{
					if (application != null)
					{
						object saveChanges = false;
						object missing = Type.Missing;
						application.Quit(ref saveChanges, ref missing, ref missing);
					}
				}

				return false;
			}
		}
	}
}
