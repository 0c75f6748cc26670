using System.Globalization;
using System.Resources;

namespace Docu_Generator.Localization
{
    /// <summary>
    /// Gives the program's texts in the current UI culture, read from TranslationManager.resx.
    /// </summary>
    public sealed class TranslationManager
    {
        #region Singleton

        private static readonly object SyncRoot = new object();

        private static volatile TranslationManager instance;

        private readonly ResourceManager resourceManager;

        private TranslationManager()
        {
            this.resourceManager = new ResourceManager(typeof(TranslationManager));
        }

        public static TranslationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new TranslationManager();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        /// <summary>
        /// Gets the text for the key in the current UI culture.
        /// </summary>
        /// <param name="key">The key, such as "License.PurchaseLinkText".</param>
        public string this[string key]
        {
            get
            {
                return this.resourceManager.GetString(key, CultureInfo.CurrentUICulture);
            }
        }
    }
}
