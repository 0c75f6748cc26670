namespace Docu_Generator.Common
{
    using System;

    using Docu_Generator.Common.Model;

    public class ScreenshotArgs : EventArgs
    {
        public ScreenshotArgs(ScreenshotItem addedItem)
        {
            this.Item = addedItem;
        }

        public ScreenshotItem Item { get; set; }
    }
}
