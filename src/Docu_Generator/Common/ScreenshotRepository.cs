/*
 * Holds the session's ordered list of screenshot items behind one lazily created instance for the
 * whole process. It raises ScreenshotAdded or ScreenshotRemoved with ScreenshotArgs for each item
 * added or removed. Load replaces the content with deserialized items and rebases their image
 * paths onto the storage folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Docu_Generator.Common.Model;

namespace Docu_Generator.Common
{
    public sealed class ScreenshotRepository
    {
        #region Singleton

        private static readonly object SyncRoot = new object();

        private static volatile ScreenshotRepository instance;

        private readonly List<ScreenshotItem> repository;

        private ScreenshotRepository()
        {
            this.repository = new List<ScreenshotItem>();
        }

        public static ScreenshotRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ScreenshotRepository();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        public event EventHandler ScreenshotAdded;

        public event EventHandler ScreenshotRemoved;

        public int Count
        {
            get { return this.repository.Count; }
        }

        /// <summary>
        /// Returns the live list itself, so changes made through it raise no events.
        /// </summary>
        public List<ScreenshotItem> Items
        {
            get
            {
                return this.repository;
            }
        }

        public void Add(ScreenshotItem item)
        {
            this.repository.Add(item);
            this.RaiseScreenshotAdded(item);
        }

        public void Remove(ScreenshotItem item)
        {
            // Removing an item that is not in the list does nothing and raises no event.
            if (this.repository.Contains(item))
            {
                this.repository.Remove(item);
                this.RaiseScreenshotRemoved(item);
            }
        }

        public void Load(List<ScreenshotItem> items)
        {
            // Clearing raises no ScreenshotRemoved. Each loaded item then goes through Add, so
            // ScreenshotAdded fires once per item.
            this.repository.Clear();

            foreach (var item in items)
            {
                // Only the file name is kept, because the package was unzipped into
                // StorageManager.Path.
                var fileName = Path.GetFileName(item.Source);
                item.Source = StorageManager.Path + "\\" + fileName;
                this.Add(item);
            }
        }

        public void Clear()
        {
            // All subscribers are detached first, so no events are raised for the cleared items.
            this.ScreenshotAdded = null;
            this.ScreenshotRemoved = null;
            this.repository.Clear();
        }

        public void SetLastToDoubleClick()
        {
            // Removing and re-adding moves the item to the end, and listeners see both events.
            // With no items, the index is -1 and the access throws.
            var lastItem = Instance.Items[Instance.Items.Count - 1];
            Instance.Remove(lastItem);
            lastItem.ItemClickType = ClickType.DoubleClcik;
            Instance.Add(lastItem);
        }

        private void RaiseScreenshotAdded(ScreenshotItem addedItem)
        {
            var handler = this.ScreenshotAdded;
            if (handler != null)
            {
                handler(this, new ScreenshotArgs(addedItem));
            }
        }

        private void RaiseScreenshotRemoved(ScreenshotItem removedItem)
        {
            var handler = this.ScreenshotRemoved;
            if (handler != null)
            {
                handler(this, new ScreenshotArgs(removedItem));
            }
        }
    }
}
