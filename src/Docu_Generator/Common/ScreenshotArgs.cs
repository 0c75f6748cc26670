/*
 * Event data carrying one ScreenshotItem; the repository sends it for each add and remove.
 */
namespace Docu_Generator.Common
{
    using System;

    using Docu_Generator.Common.Model;

    public class ScreenshotArgs : EventArgs
    {
        public ScreenshotArgs(ScreenshotItem item)
        {
            this.Item = item;
        }

        public ScreenshotItem Item { get; set; }
    }
}
