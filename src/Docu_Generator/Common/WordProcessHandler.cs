using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Docu_Generator.Common
{
	/// <summary>
	/// Handles the necessary opening and closing of the word process
	/// </summary>
	public class WordProcessHandler : IDisposable
	{
		/// <summary>
		/// store Existing Word Ids
		/// </summary>
		private List<int> previousProcessIds;

		/// <summary>
		/// New WordProcess
		/// </summary>
		private Process wordProcess;

		/// <summary>
		/// Sets up variables to track opening of the word processs
		/// </summary>
		public void StartCreation()
		{
			// Snapshot of the WINWORD ids taken before Word is created; OnWordCreated compares
			// against it.
			previousProcessIds = GetWordProcesses().Select(process => process.Id).ToList();
		}

		/// <summary>
		/// called after word has been created and handles variable cleanup
		/// </summary>
		public void OnWordCreated()
		{
			// Takes the first process that is not in the snapshot. This is null when none
			// appeared, and Dispose then does nothing.
			wordProcess = GetWordProcesses().FirstOrDefault(process => !previousProcessIds.Contains(process.Id));
		}

		/// <summary>
		/// Kills this statical instance for the process
		/// </summary>
		public void Dispose()
		{
			// Kill only runs when the process has not already exited, since Quit usually ends it
			// first.
			if (wordProcess != null && !wordProcess.HasExited)
			{
				wordProcess.Kill();
			}
		}

		/// <summary>
		/// Gets the current word procceses currently in system
		/// </summary>
		private IEnumerable<Process> GetWordProcesses()
		{
			return Process.GetProcessesByName("WINWORD");
		}
	}
}
