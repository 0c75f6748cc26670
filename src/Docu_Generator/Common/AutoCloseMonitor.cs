/*
 * Polls once a second for a file at the session's auto-close path and raises Close when it
 * appears. It is a single, lazily created instance for the whole process. Start blocks its calling
 * thread until Stop clears the flag or until Close has been raised once.
 */
using System;
using System.IO;

using Docu_Generator.Common.Configuration;

namespace Docu_Generator.Common
{
    public class AutoCloseMonitor
    {
        #region Singleton

        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Volatile so that the double-checked lock in Instance never hands out a partly
        /// constructed object.
        /// </summary>
        private static volatile AutoCloseMonitor instance;

        private AutoCloseMonitor()
        {
        }

        public static AutoCloseMonitor Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new AutoCloseMonitor();
                        }
                    }
                }
                return instance;
            }
        }

        public event Action Close;

        private bool isStarted;

        public void Start()
        {
            this.isStarted = true;

            while (this.isStarted == true)
            {
                if (string.IsNullOrEmpty(SessionConfiguration.Instance.AutoCloseFilePath) == false && File.Exists(SessionConfiguration.Instance.AutoCloseFilePath))
                {
                    // Copied to a local before the null check and the call. With no subscriber,
                    // polling simply goes on.
                    var handler = this.Close;
                    if (handler != null)
                    {
                        handler();
                        return;
                    }
                }

                System.Threading.Thread.Sleep(1000);
            }
        }

        public void Stop()
        {
            this.isStarted = false;
        }
        #endregion
    }
}
